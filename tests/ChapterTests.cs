/*
 * Plays chapter scenes through the stub engine. Items handed out by generators are dragged onto
 * targets tagged Container at x = 10. The relation those targets show steps through animator
 * states on clicks until GoToTask loads chapterNN_task, where NN is the helper's level. Each test
 * builds its objects, runs one frame and then drives input through SendMessage, Host.Click,
 * Host.Wait and Host.PressKey. The task tests count itemsToPlay and read the message that
 * SubmitSolution leaves in the Question text.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A chapter: the relation scene where items go into the container, then the task scene.
/// </summary>
public class ChapterTests : GameTest {
    /// <summary>
    /// The field keeps a reference so the first test can check that the helper outlives the task
    /// scene load but not the return to Kapitelauswahl.
    /// </summary>
    RelationHelper helper;

    /// <summary>
    /// The level is the two-digit chapter string that the tests expect in the task scene name.
    /// perfectSolution is the item count the task messages compare against.
    /// </summary>
    void BuildHelper(string level, int perfectSolution) {
        helper = Make("RelationHelper", typeof(AudioSource), typeof(RelationHelper)).GetComponent<RelationHelper>();
        helper.level = level;
        helper.perfectSolution = perfectSolution;
    }

    /// <summary>An item that the generator at x = 0 hands out, to be dragged to a target at x = 10.</summary>
    static GameObject BuildItem(string name, string tag, string generatorName, string generatorTag) {
        GameObject item = Make(name, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(DraggableController));
        item.tag = tag;
        DraggableController draggable = item.GetComponent<DraggableController>();
        Set(draggable, "dragStartClip", item.GetComponent<AudioSource>());
        Set(draggable, "dropClip", item.GetComponent<AudioSource>());
        // The item stays hidden until its generator is clicked. The same item is handed out again
        // on each click while the generator is still activated.
        item.SetActive(false);
        GameObject generator = Make(generatorName, typeof(CreateItemController));
        generator.tag = generatorTag;
        generator.GetComponent<CreateItemController>().item = item;
        return item;
    }

    /// <summary>The relation, hidden until it shows, and the target at x = 10, tagged Container, that shows it.</summary>
    static T BuildTarget<T>(string name, System.Type relationController, out GameObject relation) where T : ItemToMatchController {
        relation = Make("Relation", typeof(Animator), typeof(AudioSource), relationController);
        // The relation is shown by the target only after its items are removed and time passes,
        // which the tests check after Host.Wait(2).
        relation.SetActive(false);
        GameObject container = Make(name, new Vector3(10, 0), typeof(Animator), typeof(BoxCollider2D), typeof(T));
        container.tag = "Container";
        T target = container.GetComponent<T>();
        Set(target, "relationToDisplay", relation);
        return target;
    }

    static void Play(GameObject item, GameObject generator, GameObject target) {
        // A generator click hands out the item, and the drag then drops it on the target.
        Host.Click(generator);
        Host.Drag(item, target);
    }

    [Fact]
    public void ItemsIntoTheContainerShowTheRelationThenTheTask() {
        BuildItem("Item", "MatchingItem", "Generator", "ItemCreator");
        BuildHelper("01", 3);
        GameObject background = Make("ActivityBackground", typeof(Animator));
        ItemToMatchController target = BuildTarget<ItemToMatchController>("Container", typeof(AdvancedRelationController), out GameObject relation);
        GameObject container = target.gameObject;
        Set(target, "activityBackground", background);
        target.maxCount = 2;
        target.useFrameHighlighting = true;
        Host.Frame();
        // The item is read back from the generator instead of being kept from BuildItem.
        GameObject item = GameObject.Find("Generator").GetComponent<CreateItemController>().item;

        // The drag is done by hand instead of with Play, so the background's Active flag can be
        // checked while the item is over the container and before OnMouseUp.
        Host.Click(GameObject.Find("Generator"));
        Input.mousePosition = item.transform.position;
        item.SendMessage("OnMouseDown");
        Input.mousePosition = container.transform.position;
        item.SendMessage("OnMouseDrag");
        Host.Frame();
        Assert.True(Anim(background).GetBool("Active"));
        item.SendMessage("OnMouseUp");
        Host.Frame();
        Assert.False(item.activeSelf);
        Assert.False(Anim(background).GetBool("Active"));
        Assert.Equal(1, Anim(container).GetInteger("DropState"));

        // The second item reaches maxCount 2. itemsPlayed becomes 2, the generator is switched off
        // and the background is destroyed, which the stub's == null reports.
        Play(item, GameObject.Find("Generator"), container);
        Assert.Equal(2, ApplicationModel.itemsPlayed);
        Assert.False(GameObject.Find("Generator").GetComponent<CreateItemController>().isActivated);
        Assert.True(background == null);
        // A click on the switched-off generator must not hand the item out again.
        Host.Click(GameObject.Find("Generator"));
        Assert.False(item.activeSelf);

        // After RemoveItem and two seconds, the relation replaces the container. Its Step starts
        // at 1 and each click raises it by one.
        container.SendMessage("RemoveItem");
        Host.Wait(2);
        Assert.True(relation.activeSelf);
        Assert.False(container.activeSelf);
        Assert.Equal(1, Anim(relation).GetInteger("Step"));
        Host.Click(relation);
        Assert.Equal(2, Anim(relation).GetInteger("Step"));
        relation.SendMessage("GoToTask");
        Host.Frame();
        Assert.Equal("chapter01_task", Host.scene);
        // The scene change destroys the item but keeps the relation and the helper. timeNeeded
        // exceeds 2 because at least the two waited seconds have passed.
        Assert.True(item == null);
        Assert.True(relation != null && helper != null);
        Assert.True(ApplicationModel.timeNeeded > 2);

        // Escape leads back to Kapitelauswahl, and only then are the relation and the helper gone.
        Host.PressKey(KeyCode.Escape);
        Assert.Equal("Kapitelauswahl", Host.scene);
        Assert.True(relation == null && helper == null);
    }

    [Fact]
    public void RelationControllerStepsThroughItsLoopsForLevel03() {
        BuildHelper("03", 1);
        // Here a plain RelationController is used, with no AudioSource, and only the animator
        // flags that three clicks set are checked.
        GameObject relation = Make("Relation", typeof(Animator), typeof(RelationController));
        Host.Frame();
        for (int i = 0; i < 3; i++) {
            Host.Click(relation);
        }
        Assert.True(Anim(relation).GetBool("LeaveZoomLoop") && Anim(relation).GetBool("Leave3to1Loop") && Anim(relation).GetBool("Clicked"));
        relation.SendMessage("GoToTask");
        Host.Frame();
        Assert.Equal("chapter03_task", Host.scene);
    }

    [Fact]
    public void Chapter05CocoaAndHoneyInAnyOrderShowTheRelation() {
        // The honey generator is tagged ItemCreator and the cocoa generator is left Untagged.
        GameObject honey = BuildItem("Honey", "MatchingItem", "HoneyPot", "ItemCreator");
        GameObject cocoa = BuildItem("Cocoa", "MatchingItem", "CocoaBean", "Untagged");
        BuildHelper("05", 2);
        Make("Recipe", typeof(RecipeController));
        GameObject honeyDrop = Make("HoneyDrop", typeof(Animator));
        honeyDrop.SetActive(false);
        ItemToMatchControllerRelationChapter05 target = BuildTarget<ItemToMatchControllerRelationChapter05>("Bowl", typeof(RelationControllerRelationChapter05), out GameObject relation);
        GameObject bowl = target.gameObject;
        Set(target, "honeyDrop", honeyDrop);
        Set(target, "honey", honey);
        Set(target, "cocoa", cocoa);
        Set(target, "cocoaBean", GameObject.Find("CocoaBean"));
        // honeyCount 1 and maxCount 1 let one honey item and one cocoa item fill the bowl. The
        // test plays honey first and then cocoa.
        target.maxCount = 1;
        target.honeyCount = 1;
        Host.Frame();

        Play(honey, GameObject.Find("HoneyPot"), bowl);
        // Honey alone starts the honey drop while the recipe stays. The cocoa drop then switches
        // the cocoa generator off and removes the recipe.
        Assert.True(honeyDrop.activeSelf);
        Assert.Equal("Drop", Anim(honeyDrop).state);
        Assert.NotNull(GameObject.Find("Recipe"));
        Play(cocoa, GameObject.Find("CocoaBean"), bowl);
        Assert.False(GameObject.Find("CocoaBean").GetComponent<CreateItemController>().isActivated);
        Assert.Null(GameObject.Find("Recipe"));
        Host.Wait(2);
        Assert.True(relation.activeSelf);

        // Four clicks bring Step to 4. The fifth click moves the animator to Highlight and the
        // sixth to ZoomToUI.
        for (int i = 0; i < 4; i++) {
            Host.Click(relation);
        }
        Assert.Equal(4, Anim(relation).GetInteger("Step"));
        Host.Click(relation);
        Assert.Equal("Highlight", Anim(relation).state);
        Host.Click(relation);
        Assert.Equal("ZoomToUI", Anim(relation).state);
        relation.SendMessage("GoToTask");
        Host.Frame();
        Assert.Equal("chapter05_task", Host.scene);
    }

    [Fact]
    public void Chapter07FormulaPseAndMassesLeadToTheContainer() {
        GameObject controller = Make("SceneController", typeof(SceneControllerCh07));
        GameObject formula = Make("Formula", typeof(Animator), typeof(FormulaControllerCh07));
        Set(formula.GetComponent<FormulaControllerCh07>(), "SceneController", controller);
        GameObject pse = Make("PSE", typeof(Animator), typeof(PSEControllerCh07));
        GameObject alButton = Child(pse, "Al", typeof(Image), typeof(Button));
        GameObject feButton = Child(pse, "Fe", typeof(Image), typeof(Button));
        GameObject drop = Make("DropAluminium", typeof(Animator), typeof(FormulaDropController));
        Set(drop.GetComponent<FormulaDropController>(), "sceneController", controller);
        SceneControllerCh07 scene = controller.GetComponent<SceneControllerCh07>();
        Set(scene, "PSE", pse);
        Set(scene, "AlButton", alButton.GetComponent<Button>());
        Set(scene, "FeButton", feButton.GetComponent<Button>());
        // The sprite is named Highlight so that the Al button's sprite name shows whether it was
        // highlighted.
        Set(scene, "HighlightSprite", new Sprite { name = "Highlight" });
        // The question marks, the masses, the container and the generator all start hidden. Since
        // GameObject.Find only returns active objects, the NotNull and Null checks below test
        // which of them are shown.
        foreach (string name in new[] { "AlQuestionMark", "FeQuestionMark", "AlMass", "FeMass", "AlContainer", "FeGenerator" }) {
            GameObject part = Make(name);
            part.SetActive(false);
            Set(scene, name, part);
        }
        Set(scene, "DropAluminium", drop);
        // The buttons are wired to the scene controller here, so that clicks on them reach
        // ShowALMassInFormula and ShowFeMassInFormula.
        alButton.GetComponent<Button>().onClick.AddListener(scene.ShowALMassInFormula);
        feButton.GetComponent<Button>().onClick.AddListener(scene.ShowFeMassInFormula);
        pse.SetActive(false);
        drop.SetActive(false);
        Host.Frame();

        // The fly-in event puts the formula in Display, starts the PSE fly-in and shows the Fe
        // question mark.
        formula.SendMessage("OnAfterFormulaFlyIn");
        Assert.Equal("Display", Anim(formula).state);
        Assert.Equal("FlyIn", Anim(pse).state);
        Assert.NotNull(GameObject.Find("FeQuestionMark"));
        // Fe is the wrong element: three seconds after its click, the aluminium drop is still
        // hidden.
        Host.Click(feButton);
        Host.Wait(3);
        Assert.False(drop.activeSelf);
        // Al is the right element. It takes the highlight sprite, shows AlMass and hides its
        // question mark. Three seconds later the drop plays, the PSE flies out and both buttons
        // are hidden.
        Host.Click(alButton);
        Assert.Equal("Highlight", alButton.GetComponent<Image>().sprite.name);
        Assert.NotNull(GameObject.Find("AlMass"));
        Assert.Null(GameObject.Find("AlQuestionMark"));
        Host.Wait(3);
        Assert.Equal("Drop", Anim(drop).state);
        Assert.Equal("FlyOut", Anim(pse).state);
        Assert.False(alButton.activeSelf || feButton.activeSelf);

        // Both animation events are sent by hand. Together they hide the drop and the PSE and show
        // the aluminium container and the iron generator.
        drop.SendMessage("OnDropAnimationDone");
        pse.SendMessage("OnPseFlyOutAfter");
        Assert.False(drop.activeSelf || pse.activeSelf);
        Assert.NotNull(GameObject.Find("AlContainer"));
        Assert.NotNull(GameObject.Find("FeGenerator"));
    }

    ItemToMatchTaskChapter05 BuildTask(int itemsToPlay, int perfectSolution) {
        BuildHelper("05", perfectSolution);
        BuildModalPanel();
        BuildItem("TaskItem", "TaskMatchingItem", "Generator", "ItemCreator");
        // TaskHelperChapter05 is found through GetComponent<TaskHelper>, since GetComponent
        // matches subclasses. itemsToPlay sets how many items the task needs.
        Make("TaskHelper", typeof(TaskHelperChapter05)).GetComponent<TaskHelper>().itemsToPlay = itemsToPlay;
        GameObject target = Make("Target", new Vector3(10, 0), typeof(Animator), typeof(BoxCollider2D), typeof(ItemToMatchTaskChapter05));
        target.tag = "Container";
        Host.Frame();
        return target.GetComponent<ItemToMatchTaskChapter05>();
    }

    void PlayTaskItem() {
        // The item is fetched from the generator again on each call, and then played onto the
        // target at x = 10.
        Play(GameObject.Find("Generator").GetComponent<CreateItemController>().item, GameObject.Find("Generator"), GameObject.Find("Target"));
    }

    [Fact]
    public void TaskSubmitsOnceNoItemsAreLeft() {
        // With itemsToPlay 2 and perfectSolution 2, one played item leaves 1 to play, and
        // submitting then shows no Question.
        ItemToMatchTaskChapter05 target = BuildTask(2, 2);
        PlayTaskItem();
        Assert.Equal(1, ApplicationModel.itemsToPlay);
        target.SubmitSolution();
        Assert.Null(GameObject.Find("Question"));

        PlayTaskItem();
        Assert.Equal(0, ApplicationModel.itemsToPlay);
        // After the second item leaves 0, one second passes. The message shows the whole seconds
        // of timeNeeded, and the extra frame must not change that value.
        Host.Wait(1);
        target.SubmitSolution();
        Host.Frame();
        float time = ApplicationModel.timeNeeded;
        Assert.Equal("Perfekt gelöst! Benötigte Zeit: " + (int)time + " Sekunden", GameObject.Find("Question").GetComponent<Text>().text);
        Assert.Equal(time, ApplicationModel.timeNeeded);
    }

    [Fact]
    public void TaskWithMoreThanThePerfectNumberSubmitsAndABrokenItemIsReplaced() {
        // With itemsToPlay 3 and perfectSolution 1, a broken item adds one more item to play, so 3
        // becomes 4.
        ItemToMatchTaskChapter05 target = BuildTask(3, 1);
        target.BrokenItem();
        Assert.Equal(4, ApplicationModel.itemsToPlay);
        PlayTaskItem();
        target.SubmitSolution();
        Assert.Null(GameObject.Find("Question"));
        // The submission after the second played item shows the solved message, which notes that 1
        // item would have done.
        PlayTaskItem();
        target.SubmitSolution();
        Assert.StartsWith("Gelöst, aber es geht auch mit 1 Teilen.", GameObject.Find("Question").GetComponent<Text>().text);
    }
}
