/*
 * Exercises the loading view, message box, wait tip, adaptive scaling and SkeletonPoint. Most
 * tests call Harness.Scene and then build the views with TinyUIManager.Setup under a fresh root.
 * Results that arrive over later frames are awaited with Harness.Frames before they are asserted.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class UiTests
{
    private static GameObject Views()
    {
        GameObject root = new GameObject("root");
        TinyUIManager.Instance.Setup(root);
        return root;
    }

    [Fact]
    public void LoadingViewShowsProgressAndTheShippedBackground()
    {
        using (Harness start = new Harness())
        {
            start.Scene();
            GameObject root = Views();
            TLoadingUI loading = root.transform.FindChild("LoadingUI").GetComponent<TLoadingUI>();
            UITexture background = root.transform.FindChild("LoadingUI/Loadbg/loadscenebg").GetComponent<UITexture>();
            Harness.Frames(() => background.mainTexture != null);
            Assert.NotNull(background.mainTexture);

            loading.SetProgress(0.456f, null);
            // 0.456 becomes 45.6, formatted with N1 in the current culture and prefixed by STR_47.
            Assert.Equal(StringTable.STR_47 + 45.6f.ToString("N1") + "%", loading.LabelProgress.text);
            Assert.Equal(0.456f, loading.SliderLoadProgress.value);
            Assert.True(loading.SliderLoadProgress.gameObject.activeSelf);
            loading.SetProgress(0.5f, "tips");
            // A tips text replaces the percentage in the label.
            Assert.Equal("tips", loading.LabelProgress.text);
            loading.SetProgress(-1f, null);
            // -1 is clamped to 0, giving a 0.0 percentage and an empty bar.
            Assert.Equal(StringTable.STR_47 + 0.ToString("N1") + "%", loading.LabelProgress.text);
            Assert.Equal(0f, loading.SliderLoadProgress.value);

            // The progress label is optional: a panel without it still shows the bar and hides.
            GameObject bare = new GameObject("bare");
            // The hierarchy is bare/LoadPanel/progressbar with no label object, which Init has to
            // accept.
            GameObject bar = new GameObject("progressbar");
            bar.transform.parent = new GameObject("LoadPanel").transform;
            bar.transform.parent.parent = bare.transform;
            bar.AddComponent<UIProgressBar>();
            TLoadingUI bareLoading = bare.AddComponent<TLoadingUI>();
            bareLoading.Init();
            bareLoading.SetProgress(0.5f, null);
            bareLoading.SetProgress(0f, "tips");
            Assert.Equal(0f, bareLoading.SliderLoadProgress.value);
            bareLoading.Hide();
            Assert.False(bare.activeSelf);
        }
    }

    [Fact]
    public void BackgroundFallsBackOnlyWhenTheLoadingImageIsMissing()
    {
        using (Harness start = new Harness())
        {
            // With gameLoading.png gone, the background has to come from Textures_2000.png; a
            // single byte is enough here for a texture to be assigned.
            File.Delete(Path.Combine(start.App, "gameLoading.png"));
            start.Write("app/StreamingAssets/Textures/Textures_2000.png", new byte[] { 1 });
            start.Scene();
            UITexture background = Views().transform.FindChild("LoadingUI/Loadbg/loadscenebg").GetComponent<UITexture>();
            Harness.Frames(() => background.mainTexture != null);
            Assert.NotNull(background.mainTexture);

            File.Delete(Path.Combine(start.App, "Textures/Textures_2000.png"));
            start.Scene();
            background = Views().transform.FindChild("LoadingUI/Loadbg/loadscenebg").GetComponent<UITexture>();
            // With both images gone, the background is still empty after half a second.
            Harness.Frames(() => background.mainTexture != null, 0.5);
            Assert.Null(background.mainTexture);
        }
    }

    [Fact]
    public void ExamineFlagHidesTheProgressPartsOfTheLoadingView()
    {
        using (Harness start = new Harness())
        {
            // The extra <examine>1</examine> element keeps LoadingUI but removes its progressbar,
            // progress and bg objects.
            start.ServerXml("xml/new_1001.xml", "1.0.0.0", "1.0.0.0", "", "<examine>1</examine>");
            start.RunUntil("HUDRoot started");
            Assert.NotNull(GameObject.Find("LoadingUI"));
            Assert.Null(GameObject.Find("progressbar"));
            Assert.Null(GameObject.Find("progress"));
            Assert.Null(GameObject.Find("bg"));
        }
    }

    [Fact]
    public void AdaptiveUiFitsTheDesignAndTheBackgroundCoversTheScreen()
    {
        using (Harness start = new Harness())
        {
            GameEntry entry = start.Scene();
            GameObject root = new GameObject("root");
            UITexture texture = root.AddComponent<UITexture>();
            try
            {
                Screen.width = 1280;
                Screen.height = 1440;
                // At 1280x1440 the root keeps scale 1 and the background is sized to 2560x1440;
                // widening the screen to 2560 then gives a scale of 2.
                entry.AdaptiveUI(root);
                entry.AdaptiveFullScreenUI(texture);
                Assert.Equal(1f, root.transform.localScale.x);
                Assert.Equal(2560, texture.width);
                Assert.Equal(1440, texture.height);
                Screen.width = 2560;
                entry.AdaptiveUI(root);
                Assert.Equal(2f, root.transform.localScale.y);
            }
            finally
            {
                // Restores 1280x720 even after a failure, so later tests see that size.
                Screen.width = 1280;
                Screen.height = 720;
            }
        }
    }

    [Fact]
    public void MessageBoxShowsTextsAndFiresOnlyTheLatestHandlers()
    {
        using (Harness start = new Harness())
        {
            start.Scene();
            GameObject root = Views();
            TMessageBox box = root.transform.FindChild("MessageBox").GetComponent<TMessageBox>();
            int first = 0;
            int second = 0;
            int cancelled = 0;
            // The casts choose the delegate overload.
            box.MessageBox((UIEventListener.VoidDelegate)(go => first++), (UIEventListener.VoidDelegate)(go => cancelled++), "one", "Go");
            Assert.Equal("one", box.LabelContent.text);
            Assert.Equal("Go", box.LabelConfirm.text);
            Assert.Equal(StringTable.STR_5, box.LabelCancel.text);
            Assert.Equal(StringTable.STR_1004, box.LabelTitle.text);

            // The second call replaces both handlers; leaving out the confirm text falls back to
            // STR_4, and the null cancel handler means the cancel click below counts nothing.
            box.MessageBox((UIEventListener.VoidDelegate)(go => second++), null, "two");
            Assert.Equal(StringTable.STR_4, box.LabelConfirm.text);
            box.Show();
            // onClick is called directly on the listener, without simulated input; either button
            // also hides the box.
            UIEventListener.Get(box.ButtonConfirm.gameObject).onClick(box.ButtonConfirm.gameObject);
            Assert.Equal(0, first);
            Assert.Equal(1, second);
            Assert.False(box.gameObject.activeSelf);
            box.Show();
            UIEventListener.Get(box.ButtonCancel.gameObject).onClick(box.ButtonCancel.gameObject);
            Assert.Equal(0, cancelled);
            Assert.False(box.gameObject.activeSelf);
        }
    }

    [Fact]
    public void WaitTipSpinsAndCallsBackOncePastItsInterval()
    {
        using (Harness start = new Harness())
        {
            start.Scene();
            GameObject tip = new GameObject("tip");
            new GameObject("loadingimage").transform.parent = tip.transform;
            TWaitTip wait = tip.AddComponent<TWaitTip>();
            wait.Init();
            int calls = 0;
            // Interval 1 with a callback: after one call the tip is hidden and the spinner stops
            // turning.
            wait.Show(1, () => calls++);
            Harness.Frames(() => calls > 0);
            Assert.Equal(1, calls);
            Assert.False(tip.activeSelf);
            float angle = wait.WaitView.transform.eulerAngles.z;
            Assert.NotEqual(0f, angle);
            // A condition that is never true just lets 0.3 seconds pass, and an unchanged angle
            // shows that the spin has stopped.
            Harness.Frames(() => false, 0.3);
            Assert.Equal(angle, wait.WaitView.transform.eulerAngles.z);

            // Show without arguments spins again, and Hide stops it; calls stays 1, so the first
            // callback is not kept for later shows.
            wait.Show();
            Harness.Frames(() => wait.WaitView.transform.eulerAngles.z != angle, 2);
            Assert.NotEqual(angle, wait.WaitView.transform.eulerAngles.z);
            wait.Hide();
            angle = wait.WaitView.transform.eulerAngles.z;
            Harness.Frames(() => false, 0.3);
            Assert.Equal(angle, wait.WaitView.transform.eulerAngles.z);
            Assert.Equal(1, calls);
        }
    }

    [Fact]
    public void SkeletonPointFindsTheFirstMatchingTypeAndIsAddedOnce()
    {
        GameObject go = new GameObject("body");
        SkeletonPoint points = SkeletonPoint.Get(go);
        // A second Get returns the same component instead of adding another.
        Assert.Same(points, SkeletonPoint.Get(go));
        Assert.Null(SkeletonPoint.Get(null));
        Transform head = new GameObject("head").transform;
        Transform hand = new GameObject("hand").transform;
        points.keletonTypes = new[] { 1, 2, 2 };
        points.keletonTrans = new[] { head, hand, head };
        // With types [1,2,2], type 2 gives hand, the first match at index 1, not head at index 2;
        // type 3 is missing, so the result is null.
        Assert.Same(hand, points.GetPoint(2));
        Assert.Null(points.GetPoint(3));
    }
}
