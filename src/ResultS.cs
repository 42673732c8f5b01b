/*
 * Fills the result panel. CekResult shows the coins from GameS.targetCurr against
 * GlobalVarS.targetMax, with a reached or not-reached line. PlayAnimIn pops the panel in from zero
 * scale.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultS : MonoBehaviour
{
    public GameObject panel;
    public Text coinT, statusT;

    public void PlayAnimIn()
    {//panel result pop up
        panel.transform.localScale = Vector3.zero;
        panel.transform.DOScale(1, .5f).SetEase(Ease.OutBack);
    }

    public void CekResult()
    {//koin yg didapet dibanding target
        int coin = GameObject.FindGameObjectWithTag("GM").GetComponent<GameS>().targetCurr;
        coinT.text = coin + "/" + GlobalVarS.targetMax;
        // Equal counts as reached; 200 out of 200 shows "Target reached!".
        if (coin >= GlobalVarS.targetMax)
        {
            statusT.text = "Target reached!";
        }
        else
        {
            statusT.text = "Target not reached..";
        }
    }
}
