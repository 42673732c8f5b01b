using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

/// <summary>
/// Runs a day's stage: opens the shutter, counts down the day timer, spawns customers, tracks
/// coins, and closes the shutter to show the result.
/// </summary>
public class GameS : MonoBehaviour
{
    [Header("canvas")]
    private UIS uiS;
    public GameObject canvasUI;
    public GameObject canvasResult, canvasPause;
    [Header("obj")]
    public CostumerM costumerM;
    public GameObject arrPosServ;
    public GameObject rollingDoor;
    public GameObject fruitCont;
    [Header("Var")]
    public bool isGameStart;
    public bool isGamekelar;
    public int fruitInHand;
    private bool isPause;//dah ga kepake
    public int targetCurr;
    private float timeCurr = 10, timeCosShow = 5;
    private int cosServ;

    [Header("sprite fruit")]
    public Sprite[] fruitIc;

    [Header("Maps")]
    public GameObject[] arrMapPref;
    public GameObject envi;
    private GameObject map;

    [Header("Costumer Serve")]
    public List<GameObject> arrCosServ = new List<GameObject>();//aray buat nyimpen costumer yang lagi di serve/di layanin

    [Header("tut")]
    public TutorialM tutM;

    void Start()
    {
        uiS = canvasUI.GetComponent<UIS>();
        cekFruit();
        createMap();
        animAwal();
        fTargetGame();
        fDisplayCosServ();
    }

    void Update()
    {
        // Nothing runs until the shutter has opened, and it all stops once the day is over.
        if(isGameStart && !isGamekelar){
            cekPause();
            fTimerGame();
            fcostumerShow();
            fCostumer();
        }
    }

    void cekPause()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {//show or hide pause game
            if (!canvasPause.activeInHierarchy)
            {
                showPause();
                hideUI();
            }
            else
            {
                resumeGame();
                showUI();
            }
        }
    }

    void cekFruit()
    {//cek buah yang kebuka sesuai sama level, dan jenis fruit beserta tampilan inside fruit
        for (int i = 0; i < fruitCont.transform.childCount; i++)
        {
            GameObject gO = fruitCont.transform.GetChild(i).gameObject;
            GameObject gO2 = gO.transform.GetChild(0).gameObject;
            // Boxes at or past the unlock count are closed: no collider, so they cannot be
            // clicked, and no fruit sprite.
            if (i >= GlobalVarS.arrFruitMax[GlobalVarS.LevelKeCurr, GlobalVarS.stageKeCurr])
            {//Buat box yg kosong, masi di tutup/belum dibuka. disable box coll sama sprite fruit
                gO.GetComponent<Collider>().enabled = false;
                gO2.SetActive(false);
            }
            else
            {
                gO.GetComponent<Collider>().enabled = true;
                gO2.SetActive(true);
                // Only boxes from index 5 up can be new fruits; their particles keep playing until
                // the fruit is first clicked, which is saved.
                if (i > 4)
                {//partikel kalau buah baru, 5 ke atas 
                    if (GlobalVarS.arrNewFruitClick[i] == 0)
                    {
                        ParticleSystem partNewF = gO.transform.GetChild(1).GetComponent<ParticleSystem>();
                        partNewF.time = 0;
                        partNewF.Play();
                    }
                }
            }
        }
    }

    void createMap()
    {//tampilin map sesuai buat yg di kunci, by player progress
        map = Instantiate(arrMapPref[GlobalVarS.LevelKeCurr], Vector3.zero, Quaternion.identity);
        map.transform.SetParent(envi.transform);
        map.transform.localPosition = Vector3.zero;
    }

    void animAwal()
    {//rolling open awal
        animRollingDoor("in");
    }

    void animRollingDoor(string isi)
    {//animasi rolling door sesuai isi, mau masuk atau mau keluar
        SoundManager.instance.PlayAudioSFX("Garage");
        if (isi == "in")
        {
            rollingDoor.transform.DOLocalMoveY(6.3f, 1.5f).SetEase(Ease.InCirc).OnComplete(kelarAnimDoorIn);
        }
        else
        {
            SoundManager.instance.PlayAudioSFX("Result");
            rollingDoor.transform.DOLocalMoveY(2.192613f, 1.5f).SetEase(Ease.InCirc).OnComplete(kelarAnimDoorOut);
        }
    }

    void kelarAnimDoorIn()
    {//ketika rolling door udah ke buka, game mulai
        isGameStart = true;
        // The day timer starts only after the shutter is fully open, replacing the start value of
        // 10.
        timeCurr = GlobalVarS.timerMax;
        canvasUI.SetActive(true);        
        uiS.animReady();
        cekTutorial(0);
    }

    void kelarAnimDoorOut()
    {//rolling door keluar/upload game, ke balik result panel
        hideUI();
        showResult();
    }

    public void cekTutorial(int ke)
    {
        // Tutorial steps show only on the first stage of the first level.
        if (GlobalVarS.stageKeCurr == 0 && GlobalVarS.LevelKeCurr == 0)
        {//tutorial monas, cuma di tampilin game monas, soalnya nanti kalo udah kebal kan ga ada tutorial lagi
            tutM.showTut(ke);
        }
    }
    #region resource
    /// <summary>
    /// Each payment also counts as one customer served, so the served counter equals the number of
    /// paying customers.
    /// </summary>
    public void addCoinValue(int value)
    {//resources dari ngasih buah
        targetCurr += value;
        fTargetGame();
        fCostumerServ();
    }

    void fTargetGame()
    {//tampilin resources progress
        uiS.displayTarget(targetCurr);
    }

    void fCostumerServ()
    {
        cosServ++;
        fDisplayCosServ();
    }

    void fDisplayCosServ()
    {
        uiS.diplayCostumerServe(cosServ);
    }

    void fTimerGame()
    {//timer game
        if (timeCurr > 0)
        {
            timeCurr -= Time.deltaTime;
            uiS.diplayTimer(timeCurr, GlobalVarS.timerMax);
            if (timeCurr <= 0)
            {//waktu abis, cek kelar kalau udah ga ada costumer
                cekKelarGame();
            }
        }
    }
    #endregion
    #region costumer
    /// <summary>
    /// Returns the last free spot found, or null when every spot is taken.
    /// </summary>
    public Transform cekPosServ()
    {//nyari posisi kosong buat di gunain customer request
        Transform posKeTemp = null;
        for (int i = 0; i < arrPosServ.transform.childCount; i++)
        {
            if (arrPosServ.transform.GetChild(i).GetComponent<cosToServ>().isIsi == false)
            {
                posKeTemp = arrPosServ.transform.GetChild(i).transform;
            }
        }
        return posKeTemp;
    }

    void fcostumerShow()
    {
        // New customers stop once the day timer reaches zero; after the first, they arrive every 2
        // to 8 seconds, with at most 5 at a time.
        if (timeCurr > 0)
        {
            timeCosShow -= Time.deltaTime;
            if (timeCosShow < 0)
            {
                timeCosShow = Random.Range(2f, 8f);
                if (arrCosServ.Count < 5)
                {
                    costumerM.showCos();
                }
            }
        }
    }

    void fCostumer()
    {
        if (arrCosServ.Count > 0)
        {//looping buat costumer yg ada di array(list)
            for (int i = 0; i < arrCosServ.Count; i++)
            {
                GameObject gO = arrCosServ[i];
                if (gO != null)
                {
                    gO.GetComponent<CostumerS>().displayPat();
                }
            }
        }
    }

    public void addCosToArr(int ke, GameObject costumer)
    {//nambah costumer keluar ke dalam list arr
        arrCosServ.Add(costumer);
    }

    public void removeCosToArr(GameObject _cos)
    {
        // The loop keeps going after a removal, so the entry that shifts into the removed slot is
        // skipped; the same object is expected to appear only once.
        for (int i = 0; i < arrCosServ.Count; i++)
        {
            GameObject gO = arrCosServ[i];
            if (gO == _cos)
            {
                arrCosServ.RemoveAt(i);
            }
        }
    }
    #endregion
    public void klikBuah(int ke)
    {
        if (isGameStart && !isGamekelar)//kalo udah kelar game ga bisa di klik ini
        {
            // TutorialM ignores this unless step 2 is the next one due.
            tutM.showTut(2);
            if (ke > 4 && GlobalVarS.arrNewFruitClick[ke] == 0)
            {//cek buat buah baru yg dari 5 ke atas
                ParticleSystem partNewF = fruitCont.transform.GetChild(ke).GetChild(1).GetComponent<ParticleSystem>();
                if (partNewF.isPlaying)
                {
                    partNewF.Stop();//matiin partikel, karna sudah di klik di sini dan kebuka
                    GlobalVarS.NewFruitClickKe = ke;
                    GlobalVarS.arrNewFruitClick[ke] = 1;//nyimpen ke list Click di fruit ini
                    GlobalVarS.saveVar("arrNewFruitClick");//save var
                }
            }

            // When a fruit is held, clicking another fruit does nothing; clicking the same one
            // puts it back.
            if (!slotInHandFruitIsNotNull())
            {//klo tangan kosong
                SoundManager.instance.PlayAudioSFX("Pick");
                uiS.displayFruitInHand(ke, fruitIc[ke]);
                fruitInHand = ke;
            }
            else
            {//drop klo nganggur
                if (fruitInHand == ke)
                {
                    dropInHand();
                }
            }
        }
    }

    public void dropInHand()
    {
        if (isGameStart && !isGamekelar)
        {
            SoundManager.instance.PlayAudioSFX("Put");
            uiS.displayFruitInHand();
        }
    }

    public bool slotInHandFruitIsNotNull()
    {
        return (uiS.slotInHandFruit.sprite != null);
    }

    public void cekKelarGame()
    {//list costumer kosong dan waktu juga udah abis
        // The day ends only when time is up and the last customer has walked off; the check runs
        // from each customer's exit and once when the timer runs out.
        if (timeCurr <= 0 && arrCosServ.Count <= 0)
        {
            isGamekelar = true;
            Debug.Log("Kelar Game!!");
            animRollingDoor("out");
        }
    }

    #region panel canvas
    public void showPause()
    {//ketika di klik button/pause, game jd kepause alias berhenti bergerak/timing for work
        // A time scale of 0 stops Time.deltaTime and DOTween's scaled tweens; every scene change
        // resets it to 1 so the next scene does not start frozen.
        Time.timeScale = 0;
        canvasPause.SetActive(true);
    }

    public void hidePause()
    {
        canvasPause.SetActive(false);
    }

    public void showUI()
    {
        canvasUI.SetActive(true);
    }
    public void hideUI()
    {
        canvasUI.SetActive(false);
    }
    public void showResult()
    {//ketika sudah kelar semua, dan aningmation door keluar, brarti mulai tampilin panel kemenangan
        canvasResult.SetActive(true);
        canvasResult.GetComponent<ResultS>().PlayAnimIn();
        canvasResult.GetComponent<ResultS>().CekResult();
    }

    public void hideResult()
    {
        canvasResult.SetActive(false);
    }
    #endregion
    public void gotoHome()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("MenuS");
    }

    public void restartGame()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("GameS");
    }

    public void resumeGame()
    {
        Time.timeScale = 1;
        isPause = false;
        hidePause();
    }
}
