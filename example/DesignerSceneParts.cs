// The host's part: the designer scene's cameras, colour wheel and picture makers (thumbnails, player, screenshot).
using UnityEngine;
using UnityEngine.UI;

public static partial class DesignerScene
{
    // The orbit camera (its rig holds the intro animation, whose end starts the MAIN phase), the UI camera
    // and the floor reflection camera. Returns the main and the UI camera.
    static Camera[] Cameras(GameManager gm, UIManager ui, LayersManager lm, AnimationManager am, BBCreator player)
    {
        var rig = Go<CameraControlScript>("CameraRig");
        rig.transform.position = ui.defaultHelper.transform.position;
        rig.cam = Go<Camera>("Main Camera", rig.transform);
        rig.cam.tag = "MainCamera";
        rig.cam.gameObject.AddComponent<EnableCameraDepthInForward>();
        gm.css = ui.ccs = lm.ccs = rig;
        am.cameraAnimation = rig.gameObject.AddComponent<Animator>();
        rig.gameObject.AddComponent<CameraAnimationEnd>();
        am.cameraAnimation.AddBoolEvent("isOpen", true, "AnimationEnd");

        var uiCamera = Go<Camera>("UICamera");
        uiCamera.clearFlags = CameraClearFlags.Depth;

        var reflection = Go<ReflectionScript>("ReflectionCamera", player.transform);
        reflection.direction = ReflectionScript.Direction.Y;
        reflection.reflectionPlane = Go("Floor", player.transform);
        reflection.renderCamera = reflection.verticalRotation = reflection.horizontalRotation = rig.cam.gameObject;
        return new[] { rig.cam, uiCamera };
    }

    // The colour picker: hue, saturation and value sliders under the wheel's Animator.
    static Animator ColorWheel(Transform canvas)
    {
        var wheel = Ui<Animator>("ColorWheel", canvas);
        var picker = wheel.gameObject.AddComponent<ColorSlider>();
        picker.hueSlider = Ui<Slider>("HueSlider", wheel.transform);
        picker.saturationSlider = Ui<Slider>("SaturationSlider", wheel.transform);
        picker.valueSlider = Ui<Slider>("ValueSlider", wheel.transform);
        return wheel;
    }

    // The thumbnail makers render a model copy under their front holder with their child camera; the player
    // builder and the transparent-background recorder stand beside them; the recorder captures one frame into
    // GameDetails.Thumb when the scene opens.
    static void Thumbs(Transform render, BBCreator player)
    {
        var thumb = Go<ThumbCreator>("ThumbCreator", render);
        Thumb(thumb.transform, new RenderTexture(8, 8, 24) { name = "Thumb" }, out thumb.cameraObject, out thumb.holderFront,
            out thumb.holderBack, out thumb.lightObject, out thumb.thumb);
        thumb.skeletHolder = player.gameObject;
        var playerThumb = Go<ThumbCreatorForPlayerGeneration>("ThumbCreatorForPlayerGeneration", render);
        Thumb(playerThumb.transform, new RenderTexture(8, 8, 24) { name = "PlayerThumb" }, out playerThumb.cameraObject,
            out playerThumb.holderFront, out playerThumb.holderBack, out playerThumb.lightObject, out playerThumb.thumb);

        var generator = Go("PlayerGenerator", render);
        generator.AddComponent<GenerateRandomPlayers>();
        generator.AddComponent<BBCreatorForPlayerGenerator>();

        var recorder = Go<Camera>("ScreenshotRecorder", render);
        recorder.enabled = false;
        recorder.gameObject.AddComponent<TransparentBackgroundScreenshotRecorder>();
    }

    static void Thumb(Transform maker, RenderTexture target, out GameObject cameraObject, out GameObject front, out GameObject back,
        out GameObject light, out RenderTexture thumb)
    {
        var camera = Go<Camera>("ThumbCamera", maker);
        camera.targetTexture = thumb = target;
        camera.enabled = false;
        cameraObject = camera.gameObject;
        front = Go("HolderFront", maker);
        back = Go("HolderBack", maker);
        light = Go("Light", maker);
        light.SetActive(false);
    }
}
