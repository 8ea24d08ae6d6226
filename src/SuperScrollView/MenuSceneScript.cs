/*
 * Connects a panel of menu buttons to scene loads. On start, each child of the button panel is
 * matched by index to an entry in a fixed table of display-name and scene-name pairs. The button
 * gets a click listener that loads the paired scene, and its text label is set to the display
 * name. Before wiring the buttons, the script makes sure exactly one persistent FPSDisplay object
 * exists, so it survives scene changes and is not duplicated when the menu is loaded again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SuperScrollView
{
    /// <summary>
    /// Pairs the label shown on a button with the scene name passed to SceneManager.LoadScene.
    /// </summary>
    public class SceneNameInfo
    {
        public string mName;
        public string mSceneName;
        public SceneNameInfo(string name, string sceneName)
        {
            mName = name;
            mSceneName = sceneName;
        }
    }

    class MenuSceneScript : MonoBehaviour
    {
        public Transform mButtonPanelTf;

        /// <summary>
        /// Order matters: entry i belongs to panel child i. The panel may hold at most these 20
        /// entries' worth of children, or the lookup in Start throws IndexOutOfRangeException.
        /// </summary>
        SceneNameInfo[] mSceneNameArray = new SceneNameInfo[] {       
        new SceneNameInfo(StringDecoder.biyb("o2hhdCBNZXNzYWdlIExpc3Q="),StringDecoder.biyb("o2hhdE1zZ0xpc3RWaWV3RGVtbw==")),      
        new SceneNameInfo(StringDecoder.biyb("qG9yaXpvbnRhbCBHYWxsZXJ5"),StringDecoder.biyb("qG9yaXpvbnRhbEdhbGxlcnlEZW1v")),       
        new SceneNameInfo(StringDecoder.biyb("tmVydGljYWwgR2FsbGVyeQ=="),StringDecoder.biyb("tmVydGljYWxHYWxsZXJ5RGVtbw==")),      
        new SceneNameInfo(StringDecoder.biyb("p3JpZFZpZXc="),StringDecoder.biyb("p3JpZFZpZXdEZW1v")),       
        new SceneNameInfo(StringDecoder.biyb("sGFnZVZpZXc="),StringDecoder.biyb("sGFnZVZpZXdEZW1v")),         
        new SceneNameInfo(StringDecoder.biyb("tHJlZVZpZXc="),StringDecoder.biyb("tHJlZVZpZXdEZW1v")),        
        new SceneNameInfo(StringDecoder.biyb("s3BpbiBEYXRlIFBpY2tlcg=="),StringDecoder.biyb("s3BpbkRhdGVQaWNrZXJEZW1v")),        
        new SceneNameInfo(StringDecoder.biyb("sHVsbCBEb3duIFRvIFJlZnJlc2g="),StringDecoder.biyb("sHVsbEFuZFJlZnJlc2hEZW1v")),        
        new SceneNameInfo(StringDecoder.biyb("tHJlZVZpZXcKV2l0aCBTdGlja3kgSGVhZA=="),StringDecoder.biyb("tHJlZVZpZXdXaXRoU3RpY2t5SGVhZERlbW8=")),        
        new SceneNameInfo(StringDecoder.biyb("o2hhbmdlIEl0ZW0gSGVpZ2h0"),StringDecoder.biyb("o2hhbmdlSXRlbUhlaWdodERlbW8=")),        
        new SceneNameInfo(StringDecoder.biyb("sHVsbCBVcCBUbyBMb2FkIE1vcmU="),StringDecoder.biyb("sHVsbEFuZExvYWRNb3JlRGVtbw==")),        
        new SceneNameInfo(StringDecoder.biyb("o2xpY2sgTG9hZCBNb3Jl"),StringDecoder.biyb("o2xpY2tBbmRMb2FkTW9yZURlbW8=")),        
        new SceneNameInfo(StringDecoder.biyb("s2VsZWN0IEFuZCBEZWxldGU="),StringDecoder.biyb("pGVsZXRlSXRlbURlbW8=")),        
        new SceneNameInfo(StringDecoder.biyb("tG9wIFRvIEJvdHRvbQ=="),StringDecoder.biyb("tG9wVG9Cb3R0b21EZW1v")),        
        new SceneNameInfo(StringDecoder.biyb("rGVmdCBUbyBSaWdodA=="),StringDecoder.biyb("rGVmdFRvUmlnaHREZW1v")),        
        new SceneNameInfo(StringDecoder.biyb("p3JpZFZpZXcgU2VsZWN0IERlbGV0ZSA="),StringDecoder.biyb("p3JpZFZpZXdEZWxldGVJdGVtRGVtbw==")),        
        new SceneNameInfo(StringDecoder.biyb("om90dG9tIFRvIFRvcA=="),StringDecoder.biyb("om90dG9tVG9Ub3BEZW1v")),        
        new SceneNameInfo(StringDecoder.biyb("smlnaHQgVG8gTGVmdA=="),StringDecoder.biyb("smlnaHRUb0xlZnREZW1v")),        
        new SceneNameInfo(StringDecoder.biyb("smVzcG9uc2l2ZSBHcmlkVmlldw=="),StringDecoder.biyb("smVzcG9uc2l2ZUdyaWRWaWV3RGVtbw==")),        
        new SceneNameInfo(StringDecoder.biyb("tHJlZVZpZXcKV2l0aCBDaGlsZHJlbiBJbmRlbnQ="),StringDecoder.biyb("tHJlZVZpZXdXaXRoQ2hpbGRyZW5JbmRlbnREZW1v"))
    };



        void Start()
        {
            CreateFpsDisplyObj();

            // The loop is bounded by the child count, not the table length, so surplus table
            // entries are simply unused.
            int n = mButtonPanelTf.childCount;
            for (int i = 0; i < n; ++i)
            {
                // Declared inside the loop body, so each listener's closure captures its own entry
                // rather than the last one.
                SceneNameInfo sceneInfo = mSceneNameArray[i];
                var btn = mButtonPanelTf.GetChild(i).GetComponent<Button>();
                btn.onClick.AddListener(() =>
                    {
                        SceneManager.LoadScene(sceneInfo.mSceneName);
                    });

                // Transform.Find with a plain name searches only direct children; if no child
                // matches, the chained GetComponent call throws.
                btn.transform.Find(StringDecoder.bixz("m2V4dA==")).GetComponent<Text>().text = sceneInfo.mName;
            }
        }
        void CreateFpsDisplyObj()
        {
            var display = FindObjectOfType<FPSDisplay>();
            // Skips creation when one already exists, e.g. after returning to this menu, since the
            // earlier instance persisted.
            if (display != null)
            {
                return;
            }
            var obj = new GameObject();
            obj.name = StringDecoder.biya("L1BTRGlzcGxheQ==");
            obj.AddComponent<FPSDisplay>();
            // Keeps the object alive across the LoadScene calls made by the buttons.
            DontDestroyOnLoad(obj);
        }
    }
}
