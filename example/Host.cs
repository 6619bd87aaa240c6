// The example's host loop: starts the game as Unity would and turns typed commands into input and frames.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>A fresh start of the program in "Szene StartMenu".</summary>
    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("Szene StartMenu");
        Engine.Step();
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command line and returns what it prints.</summary>
    public static string Do(string line)
    {
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0) return "";
        string rest = line.Trim().Substring(a[0].Length).Trim();
        switch (a[0])
        {
            case "key": Input.Press(Enum.Parse<KeyCode>(a[1], true)); Engine.Step(); return "";
            case "click": Input.Click(0); Engine.Step(); return "";
            case "look": Input.SetAxis("Mouse X", F(a[1])); Input.SetAxis("Mouse Y", F(a[2])); Engine.Step(); return "";
            case "wait": Engine.Run(F(a[1])); return "";
            case "walk":
                Input.SetAxis("Horizontal", F(a[1])); Input.SetAxis("Vertical", F(a[2]));
                Input.Hold(KeyCode.LeftShift, a.Length > 4 && a[4] == "sprint");
                Engine.Run(F(a[3]));
                Input.SetAxis("Horizontal", 0); Input.SetAxis("Vertical", 0); Input.Hold(KeyCode.LeftShift, false);
                return "";
            case "goto": return Goto(a);
            case "press":
                var b = Engine.All.Where(g => g.activeInHierarchy && g.name == rest).Select(g => g.GetComponent<Button>()).FirstOrDefault(x => x != null);
                if (b == null) return "no button '" + rest + "'\n";
                if (!b.interactable || !b.enabled) return "'" + rest + "' is not interactable\n";
                b.onClick.Invoke(); Engine.Step(); return "";
            case "type":
                var field = Engine.All.Select(g => g.GetComponent<TMP_InputField>()).FirstOrDefault(x => x != null && x.gameObject.activeInHierarchy);
                if (field == null) return "no name field\n";
                field.text = rest; Engine.Step(); return "";
            case "select":
                var drops = Engine.All.Select(g => g.GetComponent<TMP_Dropdown>()).Where(x => x != null).ToList();
                if (drops.Count < 2) return "no dropdowns\n";
                drops[0].value = int.Parse(a[1]); drops[1].value = int.Parse(a[2]); return "";
            case "state": return State();
            case "list": return string.Join("\n", Engine.All.Where(g => g.activeInHierarchy && g.transform.parent == null).Select(g => g.name + " " + g.transform.position)) + "\n";
            case "show": return Show(rest);
            default: return "unknown command '" + a[0] + "'\n";
        }
    }

    static string Goto(string[] a)
    {
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player == null) return "no player\n";
        Vector3 to;
        if (a.Length >= 3 && float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)) to = new Vector3(x, player.transform.position.y, F(a[2]));
        else
        {
            string name = string.Join(" ", a.Skip(1));
            var target = Engine.All.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
            if (target == null) return "no object '" + name + "'\n";
            to = target.transform.position; to.y = player.transform.position.y;
        }
        player.transform.position = to;
        Engine.Step();
        return "";
    }

    static string Show(string name)
    {
        var g = Engine.All.FirstOrDefault(o => o.name == name);
        if (g == null) return "no object '" + name + "'\n";
        var sb = new StringBuilder($"{g.name} active={g.activeInHierarchy} pos={g.transform.position} yaw={g.transform.eulerAngles.y:F1}\n");
        var anim = g.GetComponent<Animator>();
        if (anim != null) foreach (var p in anim.Parameters) sb.Append($"  {p.Key}={p.Value}\n");
        return sb.ToString();
    }

    public static string State()
    {
        var sb = new StringBuilder();
        sb.Append("scenes: " + string.Join(", ", Engine.LoadedScenes) + "\n");
        sb.Append($"timeScale: {Time.timeScale}  cursor: {(Cursor.visible && Cursor.lockState != CursorLockMode.Locked ? "visible" : "hidden")} {Cursor.lockState}\n");
        var player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            var h = player.GetComponent<PlayerHealth>();
            sb.Append($"player: {player.transform.position} yaw {player.transform.eulerAngles.y:F0}" + (h != null ? $" health {h.currentHealth}/{h.maxHealth}" : "") + "\n");
        }
        foreach (var g in Engine.All.Where(g => g.activeInHierarchy))
        {
            foreach (var t in g.GetComponents<TMP_Text>()) sb.Append($"  {g.name}: {t.text.Replace("\n", " / ")}\n");
            foreach (var s in g.GetComponents<Slider>()) sb.Append($"  {g.name}: {s.value}/{s.maxValue}\n");
            foreach (var i in g.GetComponents<Image>()) sb.Append($"  {g.name}: fill {i.fillAmount:F2} {i.color}\n");
            foreach (var b in g.GetComponents<Button>()) sb.Append($"  [{g.name}]" + (b.interactable ? "" : " (not interactable)") + "\n");
        }
        StateExtras(sb);
        return sb.ToString();
    }

    static partial void StateExtras(StringBuilder sb);
}
