/*
 * Updates the HUD widgets that GameS drives: the in-hand slot, the timer fill, the served count,
 * the target text and bar, and the opening popup. A null slot sprite means an empty hand, which
 * GameS.slotInHandFruitIsNotNull reads.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIS : MonoBehaviour
{
    public Image slotInHandFruit, timerI, targetI,readyI;
    public Text targetT, cosT;
    public GameObject uiA;
    
    //ui
    public void displayFruitInHand(int ke, Sprite fruitIc)
    {
        slotInHandFruit.sprite = fruitIc;
    }

    //ui
    public void displayFruitInHand()
    {
        slotInHandFruit.sprite = null;
    }
    
    //ui
    public void diplayTimer(float Tcurr, float Tmax)
    {
        timerI.fillAmount = Tcurr / Tmax;
    }

    //ui
    public void diplayCostumerServe(int cos)
    {
        cosT.text = cos.ToString();
    }

    //ui
    public void displayTarget(int Tcurr)
    {
        targetT.text = Tcurr + "/" + GlobalVarS.targetMax;
        // The float cast avoids integer division. The bar is capped at 1, so 150 against a target
        // of 100 shows "150/100" with a full bar.
        float pClen = (float)Tcurr / GlobalVarS.targetMax;
        if (pClen > 1f) { pClen = 1f; }
        targetI.rectTransform.localScale = new Vector3(pClen, 1, 1);
    }

    //ui
    public void animReady()
    {//Animasi mau game mulai, pop up
        uiA.SetActive(true);
        readyI.gameObject.SetActive(true);
        // Level and stage are stored 0-based and shown 1-based.
        readyI.transform.GetChild(0).GetComponent<Text>().text = "Day "+(GlobalVarS.LevelKeCurr+1) + " - " + (GlobalVarS.stageKeCurr+1) + " open!";
        readyI.rectTransform.DOLocalMoveY(15, .3f).SetEase(Ease.Linear);
        // This move is delayed 0.3 s to follow the first one, and the popup hides when it
        // completes.
        readyI.rectTransform.DOLocalMoveY(45, 1).SetEase(Ease.OutCubic).SetDelay(.3f).OnComplete(kelarAnimReady);
        readyI.rectTransform.localScale = new Vector3(.1f, .1f, .1f);
        readyI.rectTransform.DOScale(new Vector3(1, 1, 1), .3f).SetEase(Ease.OutBack);
    }

    void kelarAnimReady()
    {
        readyI.gameObject.SetActive(false);
    }
}
