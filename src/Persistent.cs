/*
 * Holds a value by reference, so an overlay's own fields and the array it animates share it.
 */
public class Persistent<T>
{
    public T Value;

    public Persistent(T value)
    {
        Value = value;
    }
}
