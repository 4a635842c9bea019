/// <summary>
/// Adds nothing to TaskHelper, whose fields and methods it uses as they are.
/// </summary>
public class TaskHelperChapter06 : TaskHelper {
}
