/*
 * Runs one customer's visit. iniAwal resets its state and picks a random fruit request. moveTo
 * reserves a free serving spot from GameS.cekPosServ and walks the customer there. When the
 * balloon finishes popping, isSiap turns true, and only then do GameS's per-frame displayPat calls
 * drain patience and klikCostumer accept fruit. Running out of patience or being fully served
 * calls backToPosAwal, which frees the spot and walks to one of CostumerM's exits. On arrival the
 * customer is removed from GameS's list, the end of the day is checked and the object is
 * deactivated. moveTo must run before displayPat or backToPosAwal, since both use the particles it
 * caches from the spot.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CostumerS : MonoBehaviour
{
    [Header("Obj")]
    public GameObject BaloonReq;
    public Image fruitReqImg;
    public Image barPat;
    private Image barPatBG;
    private Animator anim;
    private GameS gameS;
    private CostumerM costumerM;
    private ParticleSystem partKoin, partAngry;

    public int fruitSelectKe;
    private int currBuyFruit;
    public bool isSiap;
    public bool isKelar;
    public int jenisKel; // 0 = male, 1  = female

    [Header("Var")]
    public float waitTimeMax = 20;
    /// <summary>
    /// waitTimeMaxTemp keeps the inspector value captured in Awake, so iniAwal can restore
    /// waitTimeMax on every visit.
    /// </summary>
    private float waitTimeMaxTemp = 20, waitTimeCurr = 20;
    public int totalBuyFuit = 1;
    public float bonusSatisfied = 3;

    void Awake()
    {
        gameS = GameObject.FindGameObjectWithTag("GM").GetComponent<GameS>();
        costumerM = GameObject.FindGameObjectWithTag("CostumerM").GetComponent<CostumerM>();
        barPatBG = barPat.transform.parent.GetComponent<Image>();
        anim = transform.GetChild(0).GetComponent<Animator>();
        waitTimeMaxTemp = waitTimeMax;
        balloonHide();
    }

    public void iniAwal()
    {//save variable awal per costumer, untuk reset ketika muncul
        isSiap = false;
        isKelar = false;
        // waitTimeMax is restored before waitTimeCurr copies it, so each visit starts with a full
        // bar, which barPatD then draws.
        waitTimeMax = waitTimeMaxTemp;
        waitTimeCurr = waitTimeMax;
        currBuyFruit = 0;
        randomReqFruit();
        barPatD();
    }

    #region request
    private void randomReqFruit()
    {//random costumer request
        // The upper bound is exclusive and is the same count GameS.cekFruit uses to enable fruit
        // boxes, so the request is always one of the open boxes.
        fruitSelectKe = Random.Range(0, GlobalVarS.arrFruitMax[GlobalVarS.LevelKeCurr, GlobalVarS.stageKeCurr]);
        fruitReqImg.sprite = gameS.fruitIc[fruitSelectKe];
    }

    private void balloonHide()
    {//balloon diatas costumer di reset jdi tidak terlihat
        // Scale zero hides the balloon, and the -30 Z tilt is the angle balloonShow rotates back
        // from.
        BaloonReq.transform.localScale = new Vector3(0, 0, 0);
        BaloonReq.transform.localEulerAngles = new Vector3(0, 0, -30);
    }

    public void balloonShow()
    {//mau munculin balloon dan ada animasi ketika muncul
        SoundManager.instance.PlayAudioSFX("Balloon");
        BaloonReq.transform.DOLocalRotate(new Vector3(0, 0, 0), .35f, RotateMode.Fast).SetEase(Ease.OutBack);
        // isSiap is set only when the scale tween completes, so patience and clicks wait for the
        // balloon.
        BaloonReq.transform.DOScale(new Vector3(1, 1, 1), .35f).SetEase(Ease.OutBack).OnComplete(kelarAnimBalloon);
    }

    void kelarAnimBalloon()
    {
        isSiap = true;
        gameS.cekTutorial(1);
    }
    #endregion

    #region patience bar
    public void displayPat()
    {//tampil patience bar
        if (isSiap && !isKelar)
        {
            waitTimeCurr -= Time.deltaTime;
            // A bonus from klikCostumer can push waitTimeCurr above the maximum, and this clamps
            // it back.
            if (waitTimeCurr > waitTimeMax)
            {
                waitTimeCurr = waitTimeMax;
            }
            // Angry particles start below 6 seconds and stop above it; at exactly 6 neither branch
            // runs.
            if (waitTimeCurr < 6f)
            {
                if (!partAngry.isPlaying)
                {
                    partAngry.time = 0;
                    partAngry.Play();
                }
            }
            else if (waitTimeCurr > 6f)
            {
                if (partAngry.isPlaying)
                {
                    partAngry.Stop();
                }
            }
            if (waitTimeCurr < 0)
            {
                waitTimeCurr = 0;
                // isKelar stops further ticks and clicks before the customer walks away.
                isKelar = true;
                backToPosAwal();
            }
            barPatD();
        }
    }
    private void barPatD()
    {
        barPat.fillAmount = waitTimeCurr / waitTimeMax;
        // The hue runs from 114/255 (about 0.45) at full patience down to 0, which is red, when
        // empty; at half patience it is 57/255, about 0.22.
        float a = (waitTimeCurr / waitTimeMax) * 114;
        barPatBG.color = Color.HSVToRGB(a / 255, .69f, 1);
    }

    #endregion
    #region costumer move
    public void moveTo()
    {//costumer move dari posisi awal / tempat duduk diam ke tempat request
        anim.SetTrigger("Move");
        Transform posX = gameS.cekPosServ();
        // cekPosServ returns the last spot whose isIsi is false, and setting it here reserves that
        // spot.
        posX.GetComponent<cosToServ>().isIsi = true;//spot dipake sampe costumer pergi
        Vector3 posKeTemp = posX.position;
        Vector3 rotKeTemp = posX.eulerAngles;
        // Child 0 holds the coin particles and child 1 the angry particles; backToPosAwal later
        // finds the spot again through partAngry's parent.
        partKoin = posX.GetChild(0).GetComponent<ParticleSystem>();
        partAngry = posX.GetChild(1).GetComponent<ParticleSystem>();
        partAngry.gameObject.SetActive(true);

        transform.DOMove(new Vector3(Random.Range(-1f, 1f), transform.position.y, transform.position.z), 1).SetEase(Ease.Linear);
        // The first move takes 1 second to a random x in [-1, 1], and this one is delayed 1 second
        // so it follows it to the spot.
        transform.DOMove(posKeTemp, .5f).SetEase(Ease.Linear).SetDelay(1).OnComplete(kelarAnimCome);
        transform.DORotate(rotKeTemp, .1f).SetEase(Ease.Linear).SetDelay(1);
    }

    void kelarAnimCome()
    {//ketika sudah sampai di tempat request
        balloonShow();
        toIdle();
    }

    public void backToPosAwal()
    {//ketika sudah selesai di bikinin buah, atau waktu habis
        partAngry.Stop();
        partAngry.gameObject.SetActive(false);
        // partAngry's parent is the spot reserved in moveTo, so clearing isIsi frees it for the
        // next customer.
        partAngry.transform.parent.GetComponent<cosToServ>().isIsi = false;//spot kosong lagi
        balloonHide();
        anim.SetTrigger("Move");
        // The integer Range upper bound is exclusive, so this picks exit 0 or 1.
        int a = Random.Range(0, 2);//random direction
        transform.DOMove(new Vector3(Random.Range(-1f, 1f), transform.position.y, costumerM.arrPosShow[a].position.z), .5f).SetEase(Ease.Linear);
        transform.DORotate(new Vector3(transform.eulerAngles.x, 0, transform.eulerAngles.z), .1f);
        // The 0.5 s delay lets the sideways move to the exit's z finish first.
        transform.DOMove(costumerM.arrPosShow[a].position, 1f).SetEase(Ease.Linear).SetDelay(.5f).OnComplete(kelarAnimBalik);
        transform.DORotate(-costumerM.arrPosShow[a].eulerAngles, .1f).SetEase(Ease.Linear).SetDelay(.5f);
    }

    void kelarAnimBalik()
    {//ketika sudah sampai balik ke posisi awal
        // Removal must come before cekKelarGame so its count no longer includes this customer.
        gameS.removeCosToArr(gameObject);
        gameS.cekKelarGame();
        gameObject.SetActive(false);
    }
    #endregion
    public void toIdle()
    {
        anim.SetTrigger("Idle");
    }

    public void klikCostumer()
    {//ketika di klik oleh player
        if (isSiap && !isKelar && !gameS.isGamekelar)
        {
            if (gameS.slotInHandFruitIsNotNull())//cek tangan kosong atau ga
            {
                // dropInHand clears only the hand sprite and leaves fruitInHand unchanged, so the
                // comparison below still sees the dropped fruit; the fruit is used up whether it
                // was right or wrong.
                gameS.dropInHand();
                if (fruitSelectKe == gameS.fruitInHand)
                {//cek buat buah benar gak
                    currBuyFruit++;
                    // With totalBuyFuit 2, the first correct fruit adds bonusSatisfied seconds (3
                    // by default) and shows a new request, and the second one finishes the order.
                    if (currBuyFruit == totalBuyFuit)
                    {//keluar sedikit tutorial
                        isKelar = true;
                        playSoundSatisfied();
                        anim.SetTrigger("Satisfied");
                        gameS.cekTutorial(3);
                        // Both calls wait 2 seconds for the satisfied animation, and isKelar keeps
                        // waitTimeCurr frozen meanwhile, so coins reflect the time at serving.
                        Invoke("backToPosAwal", 2);
                        Invoke("playPartikelKoin", 2);
                    }
                    else
                    {//ganti ke request selanjutnya dan pat nya ditambah bonus
                        waitTimeCurr += bonusSatisfied;
                        randomReqFruit();
                        balloonHide();
                        balloonShow();
                    }
                }
                else
                {//pat bar berkurang kalo salah buah
                    // This can push waitTimeCurr below zero; the next displayPat tick clamps it to
                    // 0 and sends the customer away.
                    waitTimeCurr -= 5;
                    playSoundUnSatisfied();
                }
            }
        }
    }

    //Sound
    void playSoundUnSatisfied()
    {
        if(jenisKel == 0)
        {
            SoundManager.instance.PlayAudioSFX("Hm_NM");
        }
        else
        {
            SoundManager.instance.PlayAudioSFX("Hm_NF");
        }
    }
    void playSoundSatisfied()
    {
        if(jenisKel == 0)
        {
            SoundManager.instance.PlayAudioSFX("Hm_YM");
        }
        else
        {
            SoundManager.instance.PlayAudioSFX("Hm_YF");
        }
    }

    //partikel koin
    void playPartikelKoin()
    {
        SoundManager.instance.PlayAudioSFX("Coin");
        fGetCoinValue();
        partKoin.time = 0;
        partKoin.Play();
    }

    //ngitung koin yg bakal di dapet
    void fGetCoinValue()
    {
        // With totalBuyFuit 1, a ratio of 0.9 pays 40, 0.7 pays 30, 0.5 pays 20, and anything at
        // or below 0.4 pays a flat 10. The checks are strict, so exactly 0.8 pays 30.
        if ((waitTimeCurr / waitTimeMax) > .8f)
        {//Sangat cepat
            gameS.addCoinValue((15 * totalBuyFuit) + 25);
        }
        else if ((waitTimeCurr / waitTimeMax) > .6f)
        {//Cepat
            gameS.addCoinValue((15 * totalBuyFuit) + 15);
        }
        else if ((waitTimeCurr / waitTimeMax) > .4f)
        {//Lama
            gameS.addCoinValue((15 * totalBuyFuit) + 5);
        }
        else
        {//sangat lama
            gameS.addCoinValue(10);
        }
    }
}
