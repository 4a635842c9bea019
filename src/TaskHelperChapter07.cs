/// <summary>
/// An empty subclass: all behaviour comes unchanged from TaskHelper.
/// </summary>
public class TaskHelperChapter07 : TaskHelper {
}
