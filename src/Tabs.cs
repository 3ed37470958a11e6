/// <summary>
/// Holds only the enum TabsSharedLevel, whose five values are numbered 0 to 4.
/// </summary>
public class Tabs
{
	public enum TabsSharedLevel { NEWEST, POPULAR, BEST_RATED, LAST_PLAYED, CODES };
}
