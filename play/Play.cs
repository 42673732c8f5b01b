/*
 * Drives the game from a console. Main sets the day, loads GameS and runs one frame, then reads
 * commands until input ends, printing Do's reply followed by Screen after each one. Do turns a
 * command into frames of time, a key press, or a direct call on GameS or on a customer; fruit and
 * customer clicks go through only when the box is open or the customer is active. Screen rebuilds
 * its text from the live objects on every call. Both look GameS up anew through gm, because home
 * and restart replace every object.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: loads GameS on the chosen day, takes typed commands as the mouse and keyboard, runs
/// the frames and draws the screen as text.
/// </summary>
public static class Play
{
    /// <summary>
    /// Seconds per frame; "wait 1" runs Math.Round(1 / 0.02) = 50 frames.
    /// </summary>
    const float frame = .02f;
    const string help = "commands: wait SECONDS, fruit N, cos N, trash, esc, pause, resume, home, restart\n";

    /// <summary>
    /// This is evaluated on each use, since a scene load replaces the GM object; it gives null when
    /// no active object has the tag.
    /// </summary>
    public static GameS gm => GameObject.FindGameObjectWithTag("GM")?.GetComponent<GameS>();

    static void Main(string[] args)
    {
        if (args.Length == 2)
        {// the day that the menu would choose
            // Arguments are 1-based, so "2 3" gives LevelKeCurr 1 and stageKeCurr 2; int.Parse
            // throws on a non-number. With any other argument count the earlier values stay.
            GlobalVarS.LevelKeCurr = int.Parse(args[0]) - 1;
            GlobalVarS.stageKeCurr = int.Parse(args[1]) - 1;
        }
        GameScene.Register();
        SceneManager.LoadScene("GameS");
        // One frame runs Start and the first Update before the first screen is printed.
        SceneManager.Frame(frame);
        Console.Write(help + Screen());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine("> " + line);
            Console.Write(Do(line) + Screen());
        }
    }

    /// <summary>One command; a click reaches only what is shown and clickable.</summary>
    public static string Do(string line)
    {
        // Two empty strings are appended so that w[0] and w[1] exist even for an empty or one-word
        // line; "fruit" alone leaves w[1] empty, and hasN is false.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Concat(new[] { "", "" }).ToArray();
        bool hasN = int.TryParse(w[1], out int n) && n >= 0;
        // Parsing uses the invariant culture, so "0.5" parses under any locale. Math.Round rounds
        // halves to even: "wait 0.01" gives 0.5 and 0 frames, while "wait 0.03" gives 1.5 and 2
        // frames. A non-number falls through to the help reply.
        if (w[0] == "wait" && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            for (int i = 0; i < Math.Round(seconds / frame); i++) SceneManager.Frame(frame);
            return "";
        }
        if (w[0] == "esc")
        {
            // Input.Press takes effect in the next frame, so one frame runs here. This is handled
            // before the GameS check, so it works in any scene.
            Input.Press(KeyCode.Escape);
            SceneManager.Frame(frame);
            return "";
        }
        GameS g = gm;
        // Home and restart are accepted only while the pause or result canvas is shown.
        bool panel = g != null && (g.canvasPause.activeSelf || g.canvasResult.activeSelf);
        // Without a GameS, no case matches, and the help reply follows.
        switch (g == null ? "" : w[0])
        {
            // A box that is closed takes the click silently. An index that is out of range falls
            // to the help reply.
            case "fruit" when hasN && n < g.fruitCont.transform.childCount:
                if (g.fruitCont.transform.GetChild(n).GetComponent<Collider>().enabled) g.klikBuah(n);
                return "";
            case "cos" when hasN && n < g.costumerM.arrCos.Length:
                if (g.costumerM.arrCos[n].activeInHierarchy) g.costumerM.arrCos[n].GetComponent<CostumerS>().klikCostumer();
                return "";
            case "trash":
                g.dropInHand();
                return "";
            // Pause is accepted only while the play UI is shown, and hides that UI after showing
            // the pause canvas.
            case "pause" when g.canvasUI.activeSelf:
                g.showPause();
                g.hideUI();
                return "";
            case "resume" when g.canvasPause.activeSelf:
                g.resumeGame();
                g.showUI();
                return "";
            case "home" when panel:
                g.gotoHome();
                SceneManager.Frame(frame);// the new scene's first frame
                return "";
            case "restart" when panel:
                g.restartGame();
                SceneManager.Frame(frame);// the new scene's first frame
                return "";
        }
        return "nothing here takes that; " + help;
    }

    /// <summary>
    /// The ready popup and tutC keep their Text as child 0, so this reads the first child.
    /// </summary>
    static string Txt(Transform t) => t.GetChild(0).GetComponent<UnityEngine.UI.Text>().text;

    public static string Screen()
    {
        StringBuilder s = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]");
        GameS g = gm;
        if (g != null)
        {
            UIS ui = g.canvasUI.GetComponent<UIS>();
            s.Append($" shutter at y {g.rollingDoor.transform.localPosition.y:F2}\n");
            if (g.canvasUI.activeSelf)
            {
                // The hand shows "empty" when its Image has no sprite.
                s.Append($"timer {ui.timerI.fillAmount:F2}  coins {ui.targetT.text}  served {ui.cosT.text}  hand {ui.slotInHandFruit.sprite?.name ?? "empty"}\n");
            }
            if (ui.readyI.gameObject.activeInHierarchy) s.Append("popup: " + Txt(ui.readyI.transform) + "\n");
            if (g.tutM.tutC.activeSelf) s.Append("tutorial: " + Txt(g.tutM.tutC.transform) + "\n");
            s.Append("boxes:");
            for (int i = 0; i < g.fruitCont.transform.childCount; i++)
            {
                Transform box = g.fruitCont.transform.GetChild(i);
                // Box i is named by fruitIc[i]; NEW shows while its child 1 particle (partNew) is
                // playing.
                s.Append($" {i} {g.fruitIc[i].name} {(box.GetComponent<Collider>().enabled ? "open" : "closed")}{(box.GetChild(1).GetComponent<ParticleSystem>().isPlaying ? " NEW" : "")},");
            }
            s.Append("\n");
            for (int i = 0; i < g.costumerM.arrCos.Length; i++)
            {
                CostumerS c = g.costumerM.arrCos[i].GetComponent<CostumerS>();
                if (!c.gameObject.activeSelf) continue;
                s.Append($"cos {i} {c.gameObject.name} at {c.transform.position}");
                // A customer is on a spot when their x and z differ by under 0.01 in total. For
                // example, a customer at (2, 0, 2) matches Spot 3, since 3*2-4 = 2.
                Transform spot = Enumerable.Range(0, g.arrPosServ.transform.childCount).Select(k => g.arrPosServ.transform.GetChild(k))
                    .FirstOrDefault(k => Math.Abs(k.position.x - c.transform.position.x) + Math.Abs(k.position.z - c.transform.position.z) < .01f);
                if (spot != null) s.Append(" on " + spot.gameObject.name);
                // The request is listed only while the balloon has a positive x scale.
                if (c.BaloonReq.transform.localScale.x > 0) s.Append(" wants " + c.fruitReqImg.sprite.name);
                s.Append($" patience {c.barPat.fillAmount:F2}");
                // ANGRY shows while the spot's child 1 particle (partAngry) is playing.
                if (spot != null && spot.GetChild(1).GetComponent<ParticleSystem>().isPlaying) s.Append(" ANGRY");
                s.Append("\n");
            }
            if (g.canvasPause.activeSelf) s.Append("PAUSED: resume, home, restart\n");
            ResultS r = g.canvasResult.GetComponent<ResultS>();
            if (g.canvasResult.activeSelf) s.Append($"RESULT coins {r.coinT.text}: {r.statusT.text} (home, restart)\n");
        }
        else s.Append("\n");
        // Logged messages and played sounds are printed once and then cleared, so the next screen
        // shows only new ones.
        foreach (string p in Debug.printed) s.Append("  " + p + "\n");
        Debug.printed.Clear();
        return s.ToString();
    }
}
