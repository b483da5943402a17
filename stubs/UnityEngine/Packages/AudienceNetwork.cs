// Stand-in for Facebook Audience Network's Unity SDK (native ads), written for this project: an ad loads at once for
// any placement (texts that name the placement, blank images) and fails for an empty one; loads, impressions and
// clicks are logged.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace AudienceNetwork
{
    public delegate void FBNativeAdBridgeCallback();

    public delegate void FBNativeAdBridgeErrorCallback(string error);

    public sealed class NativeAd
    {
        // A button keeps one click listener, which reaches the ad registered with it last.
        static readonly Dictionary<Button, NativeAd> registered = new Dictionary<Button, NativeAd>();

        readonly string placementId;

        public NativeAd(string placementId)
        {
            this.placementId = placementId ?? string.Empty;
        }

        public FBNativeAdBridgeCallback NativeAdDidLoad { get; set; }
        public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError { get; set; }
        public FBNativeAdBridgeCallback NativeAdWillLogImpression { get; set; }
        public FBNativeAdBridgeCallback NativeAdDidClick { get; set; }

        public string Title { get; private set; }
        public string CallToAction { get; private set; }
        public Sprite CoverImage { get; private set; }
        public Sprite IconImage { get; private set; }

        public void LoadAd()
        {
            Debug.Log("[AudienceNetwork] LoadAd(" + placementId + ")");
            if (placementId.Length == 0)
            {
                NativeAdDidFailWithError?.Invoke("No placement id");
                return;
            }
            Title = "Ad " + placementId;
            CallToAction = "Open " + placementId;
            CoverImage = Blank(16, 9);
            IconImage = Blank(1, 1);
            NativeAdDidLoad?.Invoke();
        }

        /// <summary>
        /// The camera is ignored and registering logs no impression. The SDK tracks the object's
        /// visibility to log impressions; here only ExternalLogImpression raises
        /// NativeAdWillLogImpression.
        /// </summary>
        public void RegisterGameObjectForImpression(GameObject gameObject, Button[] clickableButtons, Camera camera)
        {
            Debug.Log("[AudienceNetwork] RegisterGameObjectForImpression(" + gameObject.name + ", " + placementId + ")");
            foreach (Button button in clickableButtons)
            {
                if (button == null)
                {
                    continue;
                }
                if (!registered.ContainsKey(button))
                {
                    button.onClick.AddListener(() => registered[button].Click());
                }
                registered[button] = this;
            }
        }

        public void ExternalLogImpression()
        {
            Debug.Log("[AudienceNetwork] impression(" + placementId + ")");
            NativeAdWillLogImpression?.Invoke();
        }

        void Click()
        {
            Debug.Log("[AudienceNetwork] click(" + placementId + ")");
            NativeAdDidClick?.Invoke();
        }

        static Sprite Blank(int width, int height)
        {
            var texture = new Texture2D(width * 16, height * 16);
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }
}
