using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the pool of customers and sends one out when GameS asks for it.
/// </summary>
public class CostumerM : MonoBehaviour
{
    public Transform[] arrPosShow;//2 titik asal dan balik costumer
    public GameObject[] arrCos;//pool costumer cowo cewe
    private GameS gameS;

    void Awake()
    {
        gameS = GameObject.FindGameObjectWithTag("GM").GetComponent<GameS>();
    }

    public void showCos()
    {//ambil costumer yg lagi ga keluar, muncul di salah satu titik asal
        List<int> arrKosong = new List<int>();
        for (int i = 0; i < arrCos.Length; i++)
        {
            if (!arrCos[i].activeSelf)
            {
                arrKosong.Add(i);
            }
        }
        int ke = arrKosong[Random.Range(0, arrKosong.Count)];
        Transform posShow = arrPosShow[Random.Range(0, arrPosShow.Length)];
        // The customer is placed and turned before it is activated, so it appears at the show
        // point.
        arrCos[ke].transform.position = posShow.position;
        arrCos[ke].transform.eulerAngles = posShow.eulerAngles;
        arrCos[ke].SetActive(true);
        CostumerS cosS = arrCos[ke].GetComponent<CostumerS>();
        cosS.iniAwal();
        cosS.moveTo();
        gameS.addCosToArr(ke, arrCos[ke]);
    }
}
