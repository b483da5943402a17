using UnityEngine;
using UnityEngine.UI;

// The "loading" scene (ZenvirixCMS.InitializeLoading): a counter that scrolls its digits up to
// countTo, then the loading screen's animation, whose clip event reaches LoadingOver.LoadingEnd. The
// clip has no StartCamera event: that starts the designer's camera, and no designer is in this scene.
public static class LoadingScene
{
    public static void Build()
    {
        var canvas = Game.Make("Canvas", null, typeof(Canvas)).transform;
        var loader = Game.Make("LoaderScreen", canvas, typeof(LoaderScreen)).GetComponent<LoaderScreen>();

        var units = Game.Make("Units", canvas, typeof(RectTransform), typeof(ScrollRect), typeof(Animator));
        var content = Game.Make("Content", units.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        content.sizeDelta = new Vector2(100, 300);
        loader.units = units.GetComponent<ScrollRect>();
        loader.units.content = content;
        loader.unitsAnim = units.GetComponent<Animator>();
        loader.unitsPositions = new Transform[3];
        for (int i = 0; i < loader.unitsPositions.Length; i++)
        {
            var unit = Game.Make("Unit" + i, content, typeof(Text)).transform;
            unit.localPosition = new Vector3(0, 100 * i, 0);
            loader.unitsPositions[i] = unit;
        }
        loader.countTo = 100;
        loader.speed = 100;

        var screen = Game.Make("LoadingScreen", canvas, typeof(Animator), typeof(LoadingOver));
        screen.GetComponent<LoadingOver>().ls = loader;
        loader.loadingScreen = screen.GetComponent<Animator>();
        loader.loadingScreenObject = screen;
        loader.loadingScreen.AddBoolEvent("isOpen", true, "LoadingEnd");

        canvas.gameObject.SetActive(true);
    }
}
