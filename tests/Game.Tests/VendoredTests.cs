// The vendored third-party scripts at their jobs: the scene menu, the benchmark spawner, the input validators.
using System.Reflection;
using SuperScrollView;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Tests that build scene objects call Engine.Reset first and last, so no object outlives its test.
/// The validator tests create only ScriptableObjects.
/// </summary>
public class VendoredTests
{
    [Fact]
    public void MenuLabelsItsButtonsAndATapLoadsTheNamedScene()
    {
        Engine.Reset();
        var menu = new GameObject("Menu");
        var script = menu.AddComponent<MenuSceneScript>();
        // The scene list is private, so it is read by reflection to build one button per entry.
        var scenes = (SceneNameInfo[])typeof(MenuSceneScript).GetField("mSceneNameArray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);
        var panel = new GameObject("Buttons").transform;
        panel.SetParent(menu.transform, false);
        script.mButtonPanelTf = panel;
        // Each button gets a child holding a Text, under the name the script looks up when it
        // labels buttons.
        foreach (var _ in scenes)
        {
            var button = new GameObject("Button" + panel.childCount);
            button.transform.SetParent(panel, false);
            button.AddComponent<Button>();
            var label = new GameObject("m2V4dA==");
            label.transform.SetParent(button.transform, false);
            label.AddComponent<Text>();
        }
        // Only the third scene gets a loader, and it creates a marker object so the load can be
        // seen.
        Engine.AddScene(scenes[2].mSceneName, () => new GameObject("Loaded:" + scenes[2].mSceneName));
        // Advancing lets the script's startup run and write every label.
        Engine.Advance(0.1f);

        for (int i = 0; i < scenes.Length; i++)
            Assert.Equal(scenes[i].mName, panel.GetChild(i).Find("m2V4dA==").GetComponent<Text>().text);
        // Button2 is the third child, which matches the scene registered above.
        Assert.True(Engine.Tap("Menu/Buttons/Button2"));
        Engine.Advance(0.1f);
        Assert.Null(Engine.Find("Menu"));
        Assert.NotNull(Engine.Find("Loaded:" + scenes[2].mSceneName));
        Assert.NotNull(Object.FindObjectOfType<FPSDisplay>());   // kept across the load
        Engine.Reset();
    }

    [Fact]
    public void Benchmark03SpawnsItsTextObjects()
    {
        Engine.Reset();
        var tmp = new GameObject("Bench").AddComponent<Benchmark03>();
        var font = new Font();
        var legacy = new GameObject("BenchLegacy");
        // The second spawner is configured while inactive, so SpawnType, count and font are set
        // before its startup runs on activation.
        legacy.SetActive(false);
        var mesh = legacy.AddComponent<Benchmark03>();
        mesh.SpawnType = 1;
        mesh.NumberOfNPC = 5;
        mesh.TheFont = font;
        legacy.SetActive(true);
        Engine.Advance(0.1f);

        // Both spawners name their objects "@", so the dump holds the first spawner's default
        // count plus the 5 requested.
        Assert.Equal(tmp.NumberOfNPC + 5, Engine.Dump().Split('\n').Count(l => l == "New Game Object \"@\""));
        var t = Object.FindObjectOfType<TextMeshPro>();
        Assert.True(t.fontSize == 96 && t.alignment == TextAlignmentOptions.Center && t.color == new Color(1, 1, 0, 1));
        var m = Object.FindObjectOfType<TextMesh>();
        Assert.True(m.text == "@" && m.font == font && m.GetComponent<Renderer>().sharedMaterial == font.material);
        Engine.Reset();
    }

    /// <summary>
    /// Feeds the keys one by one into Validate from empty text with the caret at 0. It returns the
    /// final text and hands back the caret.
    /// </summary>
    static string Type(TMP_InputValidator validator, string keys, out int pos)
    {
        string text = "";
        pos = 0;
        foreach (char c in keys) validator.Validate(ref text, ref pos, c);
        return text;
    }

    [Fact]
    public void DigitValidatorTakesDigitsOnly()
    {
        var digits = (TMP_InputValidator)ScriptableObject.CreateInstance(typeof(TMP_DigitValidator));
        string text = "12";
        int pos = 2;
        // An accepted character is returned, appended and moves the caret. A rejected one returns
        // 0 and leaves text and caret as they were.
        Assert.Equal('7', digits.Validate(ref text, ref pos, '7'));
        Assert.Equal(("127", 3), (text, pos));
        Assert.Equal((char)0, digits.Validate(ref text, ref pos, 'a'));
        Assert.Equal((char)0, digits.Validate(ref text, ref pos, '-'));
        Assert.Equal(("127", 3), (text, pos));
    }

    [Fact]
    public void PhoneValidatorFormatsTenDigits()
    {
        var phone = (TMP_InputValidator)ScriptableObject.CreateInstance(typeof(TMP_PhoneNumberValidator));
        // The letter and dash are dropped. The ten digits are grouped with parentheses, a space
        // and a dash, leaving the caret at the end, 14.
        Assert.Equal("(555) 123-4567", Type(phone, "555x1234-567", out int pos));
        Assert.Equal(14, pos);
        string text = "(555";                                     // after deleting back past the separator
        // The caret still holds 14 from the call above, yet the validator rebuilds the separator
        // and puts the caret at 7, the end of the new text.
        Assert.Equal('1', phone.Validate(ref text, ref pos, '1'));
        Assert.Equal(("(555) 1", 7), (text, pos));
    }
}
