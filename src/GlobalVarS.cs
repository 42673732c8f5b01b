using System;
using UnityEngine;

/// <summary>
/// What the menu chose and what a day holds; the saved values are read back on first use.
/// </summary>
public static class GlobalVarS
{
    public static int LevelKeCurr, stageKeCurr;//level sama stage yg dipilih, mulai dari 0
    // Fruits open on each level and stage, up to the 10 fruit boxes.
    public static int[,] arrFruitMax = new int[,] { { 5, 6, 7 }, { 8, 9, 10 } };
    public static int[] arrNewFruitClick = new int[10];//1 kalau buah baru udah pernah di klik
    public static int NewFruitClickKe;
    public static float timerMax = 60;//detik per hari
    public static int targetMax = 200;//target koin

    static GlobalVarS()
    {//baca lagi var yg udah di save
        string isi = PlayerPrefs.GetString("arrNewFruitClick", "");
        if (isi != "")
        {
            arrNewFruitClick = Array.ConvertAll(isi.Split(','), int.Parse);
        }
    }

    public static void saveVar(string nama)
    {//save var sesuai nama
        if (nama == "arrNewFruitClick")
        {
            PlayerPrefs.SetString(nama, string.Join(",", arrNewFruitClick));
        }
    }
}
