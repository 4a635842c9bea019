using UnityEngine;
using Xunit;

/// <summary>
/// The splash scenes, the scene switcher and the small behaviours of the scenes.
/// </summary>
public class SceneTests : GameTest {
    [Fact]
    public void SplashFadesInStaysFadesOutThenChapterSelection() {
        GameObject background = Make("Background", typeof(SpriteRenderer));
        Set(Make("Splash").AddComponent<SplashSceneController>(), "Background", background.GetComponent<SpriteRenderer>());
        Host.Frame();
        // After one frame the splash alpha has only just started rising from zero.
        Assert.Equal(0.02f, background.GetComponent<SpriteRenderer>().color.a, 3);
        Host.Wait(1.1f);
        Assert.Equal(1, background.GetComponent<SpriteRenderer>().color.a);
        // The alpha is expected to hold at full from about 1.1 s to 5.9 s.
        Host.Wait(4.8f);
        Assert.Equal(1, background.GetComponent<SpriteRenderer>().color.a);
        Host.Wait(0.5f);
        Assert.True(background.GetComponent<SpriteRenderer>().color.a < 0.8f);
        // At 6.4 s the fade-out is under way but no scene has been loaded yet.
        Assert.Equal("", Host.scene);
        Host.Wait(1);
        // The next scene is expected by 7.4 s, after the fade-out ends.
        Assert.Equal("kapitelauswahl", Host.scene);
    }

    [Fact]
    public void LogoSplashLoadsTheNextSceneInBuildOrder() {
        // The order of these names matters: "Login" follows "logo", so it is the scene expected
        // next.
        Host.buildScenes.AddRange(new[] { "splash", "logo", "Login" });
        Host.LoadScene("logo");
        GameObject logo = Make("Logo", typeof(Animation));
        Make("Splash", typeof(SplashScreenScript)).GetComponent<SplashScreenScript>().animatedObject = logo;
        Host.Wait(0.9f);
        // At 0.9 s the logo scene must still be showing; by 1.1 s it has moved on.
        Assert.Equal("logo", Host.scene);
        Host.Wait(0.2f);
        Assert.Equal("Login", Host.scene);
    }

    [Fact]
    public void SceneSwitcherSwitchesAndEscapeGoesToLogin() {
        SceneSwitcher switcher = Make("Switcher", typeof(SceneSwitcher)).GetComponent<SceneSwitcher>();
        Host.Frame();
        switcher.switchScene("Molekuelbuch");
        Host.Frame();
        Assert.Equal("Molekuelbuch", Host.scene);
        // Escape is pressed while a switcher exists in the newly loaded scene.
        Make("Switcher", typeof(SceneSwitcher));
        Host.PressKey(KeyCode.Escape);
        Assert.Equal("Login", Host.scene);
    }

    [Fact]
    public void SmallBehavioursOfTheScenes() {
        GameObject dialog = Make("TutorialDialog");
        Make("Tutorial", typeof(WaitForTutorialDialog)).GetComponent<WaitForTutorialDialog>().tutorialDialog = dialog;
        GameObject button = Make("Button", typeof(Animator), typeof(HoverActiveAnimationController));
        GameObject drops = Make("Drops", typeof(Animator), typeof(DropStateAnimationController));
        GameObject spinner = Make("Spinner", typeof(Test));
        Host.Frame();
        Assert.False(dialog.activeSelf);
        Host.Wait(1);
        Assert.True(dialog.activeSelf);

        button.SendMessage("OnMouseDown");
        Assert.True(Anim(button).GetBool("Hover"));
        button.SendMessage("OnMouseUp");
        Assert.False(Anim(button).GetBool("Hover"));

        DropStateAnimationController state = drops.GetComponent<DropStateAnimationController>();
        state.IncreaseDropAnimation();
        state.IncreaseDropAnimation();
        state.IncreaseIdleAnimation();
        state.IncreaseDropAnimation();
        // The expected values depend on this exact call order: three drop calls and one idle call.
        Assert.Equal(2, Anim(drops).GetInteger("IdleState"));
        Assert.Equal(3, Anim(drops).GetInteger("DropState"));

        // The spinner is expected to turn 0.5 degrees per frame, so after 60 frames z is 30.
        Assert.Equal(Host.frameCount * 0.5f, spinner.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void NonCargoItemStaysInsideItsBoundsWhileDragged() {
        // The container sits at x = 50, away from both drag targets, so no drop lands on it.
        Make("Container", new Vector3(50, 0), typeof(BoxCollider2D)).tag = "Container";
        GameObject item = Make("Item", typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(AudioSource), typeof(DraggableController));
        item.transform.localScale = new Vector3(2, 2, 1);
        DraggableController draggable = item.GetComponent<DraggableController>();
        Set(draggable, "dragStartClip", item.GetComponent<AudioSource>());
        Set(draggable, "dropClip", item.GetComponent<AudioSource>());
        draggable.isCargo = false;
        draggable.xBoundary = 2;
        draggable.yBoundary = 5;
        Host.Frame();

        Host.Drag(item, Make("FarAway", new Vector3(-100, 100)));
        Assert.Equal(new Vector3(2.85f, 4.15f), item.transform.position);
        Host.Drag(item, Make("Below", new Vector3(5000, -100)));
        Assert.Equal(new Vector3(1919.15f, -4.15f), item.transform.position);
        Assert.Equal(new Vector3(2, 2, 1), item.transform.localScale);
        Assert.True(draggable.isDown);
        Assert.False(draggable.canStored);
    }
}
