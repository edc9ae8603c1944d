// The example host: the part of the Unity host that the game needs. It builds the scene, runs frames
// of game time, a sixtieth of a second each, and takes the player's typed commands: screen, tap,
// type, wait and touch (see README). Physics and the EventSystem are its own: a touch delivers the
// contact to the receiving scripts, and a tap reaches only a button that is shown and interactable.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
    public const float FrameTime = 1f / 60f;

    readonly TextWriter output;

    public Host(TextWriter output)
    {
        this.output = output;
        SceneBuilder.Build();
        EngineLoop.Step(FrameTime);
    }

    public void Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "screen":
                output.Write(ScreenText());
                break;
            case "tap":
                Tap(words[1]);
                break;
            case "type":
                Type(words[1], words.Length > 2 ? words[2] : "");
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "touch":
                Touch(words[1], words[2]);
                break;
            default:
                output.WriteLine("unknown command " + words[0] + "; try screen, tap, type, wait, touch or quit");
                break;
        }
    }

    /// <summary>The open panels (and the skin preview) with what is shown in each.</summary>
    public string ScreenText()
    {
        StringBuilder screen = new StringBuilder();
        foreach (Panel panel in UIManager.Instance.panels.Where(x => x.gameObject.activeInHierarchy))
        {
            screen.AppendLine("[" + panel.panelType + "]" + (panel.isCurrentlyPopup ? " popup" : ""));
            Describe(panel.transform, screen);
        }
        if (GameManager.Instance.chooseColorObjects.activeInHierarchy)
        {
            screen.AppendLine("[skin preview]");
            Describe(GameManager.Instance.chooseColorObjects.transform, screen);
        }
        return screen.ToString();
    }

    public void Tap(string name)
    {
        GameObject tapped = Find(name);
        Button button = tapped.GetComponent<Button>();
        Toggle toggle = tapped.GetComponent<Toggle>();
        if (button == null && toggle == null) output.WriteLine(name + " is not a button or a toggle");
        else if (!IsTappable(tapped.transform) || button != null && !button.interactable) output.WriteLine(name + " cannot be tapped");
        else if (button != null) button.onClick.Invoke();
        else toggle.isOn = !toggle.isOn;
    }

    public void Type(string name, string text)
    {
        TMP_InputField inputField = Find(name).GetComponent<TMP_InputField>();
        if (inputField == null)
        {
            output.WriteLine(name + " is not an input field");
            return;
        }
        inputField.text = text;
        inputField.onEndEdit.Invoke(text);
    }

    public static void Wait(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / FrameTime); frame++) EngineLoop.Step(FrameTime);
    }

    /// <summary>The contact that physics would report: b's collider reaching a's scripts.</summary>
    public void Touch(string a, string b)
    {
        GameObject receiver = Find(a);
        GameObject other = Find(b);
        Collider collider = other.GetComponent<Collider>();
        if (collider == null)
        {
            output.WriteLine(b + " has no collider");
            return;
        }
        receiver.SendMessage("OnTriggerEnter", collider);
        receiver.SendMessage("OnCollisionEnter", new Collision(other));
    }

    /// <summary>An active object by name, or by a path such as Player/BodyPart5 in which each name lies below the one before.</summary>
    public GameObject Find(string path)
    {
        Transform found = null;
        foreach (string name in path.Split('/'))
        {
            found = found == null
                ? EngineLoop.RootGameObjects().Select(x => Search(x.transform, name)).FirstOrDefault(x => x != null)
                : Enumerable.Range(0, found.childCount).Select(i => Search(found.GetChild(i), name)).FirstOrDefault(x => x != null);
            if (found == null) throw new ArgumentException("no active object " + path);
        }
        return found.gameObject;
    }

    static Transform Search(Transform transform, string name)
    {
        if (!transform.gameObject.activeSelf) return null;
        if (transform.name == name) return transform;
        return Enumerable.Range(0, transform.childCount).Select(i => Search(transform.GetChild(i), name)).FirstOrDefault(x => x != null);
    }

    void Describe(Transform transform, StringBuilder screen)
    {
        if (!transform.gameObject.activeSelf) return;
        bool isShown = IsShown(transform);
        string mark = IsTappable(transform) ? "" : " (cannot tap)";
        Text text = transform.GetComponent<Text>();
        TMP_InputField inputField = transform.GetComponent<TMP_InputField>();
        Toggle toggle = transform.GetComponent<Toggle>();
        Button button = transform.GetComponent<Button>();
        Image image = transform.GetComponent<Image>();
        if (isShown && text != null && text.text != "") screen.AppendLine("  text " + transform.name + ": " + text.text);
        if (isShown && inputField != null) screen.AppendLine("  input " + transform.name + ": " + inputField.text);
        if (toggle != null) screen.AppendLine("  toggle " + transform.name + ": " + (toggle.isOn ? "on" : "off") + mark);
        if (button != null) screen.AppendLine("  button " + transform.name + (button.interactable ? mark : " (cannot tap)"));
        if (isShown && image != null && image.sprite != null) screen.AppendLine("  image " + transform.name + ": " + image.sprite.name);
        for (int i = 0; i < transform.childCount; i++) Describe(transform.GetChild(i), screen);
    }

    /// <summary>Shown, and in the top panel: a popup's filter covers the panels under it.</summary>
    static bool IsTappable(Transform transform)
    {
        Transform panel = transform;
        while (panel != null && panel != UIManager.Instance.CurrentPanel.transform) panel = panel.parent;
        return panel != null && IsShown(transform);
    }

    /// <summary>Active, not scaled to nothing, not faded out and on the screen.</summary>
    static bool IsShown(Transform transform)
    {
        Vector2 position = Vector2.zero;
        for (Transform t = transform; t != null; t = t.parent)
        {
            if (t.localScale.x == 0f || t.localScale.y == 0f) return false;
            position += ((RectTransform)t).anchoredPosition;
        }
        Graphic graphic = transform.GetComponent<Graphic>();
        bool isDrawn = graphic == null || graphic.color.a > 0f && !(graphic is Image image && image.fillAmount == 0f);
        return transform.gameObject.activeInHierarchy && isDrawn && Math.Abs(position.x) < Screen.width / 2f && Math.Abs(position.y) < Screen.height / 2f;
    }
}
