using UnityEngine;

public class cosToServ : MonoBehaviour
{
    /// <summary>
    /// GameScene gives one of these to each of the five serve spots.
    /// </summary>
    public bool isIsi;//true selama ada costumer di spot ini
}
