// Stands in for CEvent, an event type of an unknown library named by a first-commit delegate.
public class CEvent
{
}
