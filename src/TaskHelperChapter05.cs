/// <summary>
/// Inherits every TaskHelper rule unchanged and declares no members of its own.
/// </summary>
public class TaskHelperChapter05 : TaskHelper {
}
