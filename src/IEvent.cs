/// <summary>
/// A component that hooks its handlers into EventCenter and unhooks them again.
/// </summary>
public interface IEvent
{
    void AddLinsters();
    void RemoveLinsters();
}
