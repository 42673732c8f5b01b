/*
 * Builds the GameS scene in code. Register stores Build under the name "GameS" in
 * SceneManager.scenes. LoadScene then calls Build and takes the objects it returns as the scene's
 * roots. Build creates each object with its components and assigns the fields through which GameS,
 * UIS, ResultS, TutorialM, SoundManager, CostumerM and CostumerS reach one another. Child order is
 * part of the layout: Play reads a box's or spot's particle as child 1 and a popup's text as child
 * 0.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets up in code the objects that the GameS scene holds, with their fields wired. The art is
/// blank: sprites and clips have only their names.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Fruit names come from one array, giving both the boxes under FruitCont and the fruitIc
    /// sprites, so index i names the same fruit in each; Play prints fruitIc[i] beside box i.
    /// </summary>
    public static readonly string[] fruits = { "Apple", "Orange", "Banana", "Grape", "Pear", "Mango", "Melon", "Strawberry", "Pineapple", "Watermelon" };
    /// <summary>
    /// These names become the AudioClip names that SoundManager.PlayAudioSFX searches, so a name
    /// missing here plays nothing.
    /// </summary>
    static readonly string[] sfx = { "Garage", "Result", "Pick", "Put", "Balloon", "Hm_NM", "Hm_NF", "Hm_YM", "Hm_YF", "Coin" };

    public static void Register()
    {
        // This must run before SceneManager.LoadScene("GameS"); without a registered builder that
        // load yields an empty scene.
        SceneManager.scenes["GameS"] = Build;
    }

    /// <summary>
    /// A null parent keeps the object out of SceneManager.roots until Build returns it. SetActive
    /// on an object not yet under a root skips the wake, so no Awake runs during Build; LoadScene
    /// wakes everything once the roots are in place.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, bool active = true, params Type[] types)
    {
        GameObject g = new GameObject(name, types);
        if (parent != null) g.transform.SetParent(parent.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// Passing RectTransform makes it the object's transform. The requested component T is added
    /// after it and returned.
    /// </summary>
    static T Ui<T>(string name, GameObject parent, bool active = true) where T : Component =>
        Obj(name, parent, active, typeof(RectTransform), typeof(T)).GetComponent<T>();

    static GameObject[] Build()
    {
        // The "GM" tag is how Play.gm and ResultS.CekResult find the GameS component.
        GameObject gm = new GameObject("GM") { tag = "GM" };
        GameS gameS = gm.AddComponent<GameS>();

        // The canvas starts inactive, so UIS gets its Awake only when something activates
        // CanvasUI.
        GameObject canvasUI = Obj("CanvasUI", null, false);
        UIS uiS = canvasUI.AddComponent<UIS>();
        uiS.slotInHandFruit = Ui<Image>("hand", canvasUI);
        uiS.timerI = Ui<Image>("timer", canvasUI);
        uiS.targetI = Ui<Image>("target", canvasUI);
        uiS.targetT = Ui<Text>("targetT", canvasUI);
        uiS.cosT = Ui<Text>("cosT", canvasUI);
        uiS.uiA = Obj("uiA", canvasUI, false);
        uiS.readyI = Ui<Image>("ready", uiS.uiA, false);
        // The popup text must be child 0 of ready, because Play.Txt reads the first child's Text.
        Ui<Text>("readyT", uiS.readyI.gameObject);

        GameObject canvasResult = Obj("CanvasResult", null, false);
        ResultS resultS = canvasResult.AddComponent<ResultS>();
        resultS.panel = Obj("panel", canvasResult);
        resultS.coinT = Ui<Text>("coinT", resultS.panel);
        resultS.statusT = Ui<Text>("statusT", resultS.panel);

        GameObject tut = new GameObject("Tutorial");
        TutorialM tutM = tut.AddComponent<TutorialM>();
        // As with the ready popup, tutT must stay child 0 of tutC for Play.Txt.
        tutM.tutC = Obj("tutC", tut, false, typeof(RectTransform));
        Ui<Text>("tutT", tutM.tutC);

        // The AudioSource is created with the object, so the GetComponent below finds it.
        GameObject sound = new GameObject("SoundManager", typeof(AudioSource));
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        soundManager.audioSFX = sound.GetComponent<AudioSource>();
        soundManager.arrSFX = sfx.Select(n => new AudioClip { name = n }).ToArray();

        gameS.canvasUI = canvasUI;
        gameS.canvasResult = canvasResult;
        gameS.canvasPause = Obj("CanvasPause", null, false);
        gameS.rollingDoor = new GameObject("RollingDoor");
        gameS.rollingDoor.transform.localPosition = new Vector3(0, 2.192613f, 0);
        gameS.envi = new GameObject("Envi");
        // The map prefabs are not among the returned roots, so they stay outside the scene and
        // only copies made by Instantiate join it.
        gameS.arrMapPref = new[] { new GameObject("Map 1"), new GameObject("Map 2") };
        gameS.fruitIc = fruits.Select(n => new Sprite { name = n }).ToArray();
        gameS.tutM = tutM;

        gameS.fruitCont = new GameObject("FruitCont");
        for (int i = 0; i < fruits.Length; i++)
        {// box: collider, fruit child, new-fruit particle child
            // Each box has fruit as child 0 and partNew as child 1; Screen reads child 1's
            // particle for NEW. Play's fruit command clicks only while the Collider is enabled,
            // which it is at creation.
            GameObject box = Obj("Box " + fruits[i], gameS.fruitCont, true, typeof(Collider));
            Obj("fruit", box);
            Obj("partNew", box, true, typeof(ParticleSystem));
        }

        gameS.arrPosServ = new GameObject("PosServ");
        // Five serve spots sit along z 2 at x = i*2-4, giving -4, -2, 0, 2, 4, turned 180 degrees.
        // Their particles are partKoin at child 0 and partAngry at child 1, which Screen reads for
        // ANGRY.
        for (int i = 0; i < 5; i++)
        {// serve spot: coin and angry particle children
            GameObject spot = Obj("Spot " + i, gameS.arrPosServ, true, typeof(cosToServ));
            spot.transform.position = new Vector3(i * 2 - 4, 0, 2);
            spot.transform.eulerAngles = new Vector3(0, 180, 0);
            Obj("partKoin", spot, true, typeof(ParticleSystem));
            Obj("partAngry", spot, false, typeof(ParticleSystem));
        }

        GameObject cosM = new GameObject("CostumerM") { tag = "CostumerM" };
        CostumerM costumerM = cosM.AddComponent<CostumerM>();
        costumerM.arrPosShow = new Transform[2];
        // Two show points: i 0 gives x -8 with yaw 90, and i 1 gives x 8 with yaw -90, so both
        // face toward x 0.
        for (int i = 0; i < costumerM.arrPosShow.Length; i++)
        {// left and right of the stall, facing it
            costumerM.arrPosShow[i] = Obj("PosShow " + i, cosM).transform;
            costumerM.arrPosShow[i].position = new Vector3(i * 16 - 8, 0, -2);
            costumerM.arrPosShow[i].eulerAngles = new Vector3(0, 90 - i * 180, 0);
        }
        costumerM.arrCos = new GameObject[6];
        for (int i = 0; i < costumerM.arrCos.Length; i++)
        {// model with Animator, balloon with the request, patience bar on its background
            // Even indexes are Male with jenisKel 0, odd ones Female with jenisKel 1. All start
            // inactive, which is what CostumerM.showCos looks for when picking a free customer.
            GameObject cos = Obj(i % 2 == 0 ? "Male" : "Female", cosM, false);
            CostumerS cosS = cos.AddComponent<CostumerS>();
            cosS.jenisKel = i % 2;
            Obj("model", cos, true, typeof(Animator));
            cosS.BaloonReq = Obj("balloon", cos);
            cosS.fruitReqImg = Ui<Image>("req", cosS.BaloonReq);
            // The patience bar is a child of barBG, which is itself a child of the customer.
            cosS.barPat = Ui<Image>("bar", Ui<Image>("barBG", cos).gameObject);
            costumerM.arrCos[i] = cos;
        }
        gameS.costumerM = costumerM;

        // These become the scene roots in this order, which is also the order in which the engine
        // walks them for Awake, Start and Update.
        return new[] { gm, canvasUI, canvasResult, gameS.canvasPause, tut, sound, gameS.rollingDoor, gameS.envi, gameS.fruitCont, gameS.arrPosServ, cosM };
    }
}
