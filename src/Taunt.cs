/*
 * One taunt of the end screen: its text and its font size for an 800-pixel-high screen.
 */
public class Taunt
{
    public string Text;
    public float Size;

    public Taunt(string text, float size)
    {
        Text = text;
        Size = size;
    }
}
