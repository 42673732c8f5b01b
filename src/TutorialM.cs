/*
 * Shows four tutorial messages in order. showTut acts only when its argument equals the internal
 * counter ke, so steps must arrive in order, and repeated or early steps are ignored. Each
 * accepted step pops the panel in and advances ke.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialM : MonoBehaviour
{
    [Header("obj")]
    public GameObject tutC;
    private int ke;
    private string[] isiT = new string[] { "Costumer will come and buy some fruits..", "Dont make he/she wait too long, take fruit that what he/she want..", "Click that fruit again to put from your hand, or discard to trashcan on your below..", "Keep up a good work, reach target to complete this stage!.." };
    public void showTut(int _keTemp)
    {
        if (ke == _keTemp)
        {
            tutC.SetActive(true);
            tutC.transform.localScale = Vector3.zero;
            tutC.transform.DOScale(1, .5f).SetEase(Ease.OutBack);
            tutC.transform.GetChild(0).GetComponent<Text>().text = isiT[ke];
            ke++;
            // After the fourth message the panel shrinks away 2 seconds later; earlier messages
            // stay until replaced.
            if (ke == isiT.Length)
            {//tutorial terakhir, 4x
                Invoke("hideTut", 2f);
            }
        }
    }
    void hideTut()
    {
        tutC.transform.DOScale(0, .5f).SetEase(Ease.InBack).OnComplete(kelarAnimHide);
    }
    void kelarAnimHide()
    {
        tutC.SetActive(false);
    }
}
