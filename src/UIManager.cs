/// <summary>
/// Empty UIManager; all its behavior comes from the Manager&lt;UIManager&gt; base.
/// </summary>
public class UIManager : Manager<UIManager>
{
}
