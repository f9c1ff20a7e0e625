using UnityEngine;

public class EntrancePuzzle : MonoBehaviour
{
    public static EntrancePuzzle instance;

    public bool HasKey;
    public GameObject MainDoorKey;

    int SpotsSearched;

    private void Start()
    {
        instance = this;
    }

    /// <summary>
    /// Returns how many hiding spots were searched before this one (0 first) and counts this one.
    /// </summary>
    public int GetFindNumber()
    {
        SpotsSearched++;
        return SpotsSearched - 1;
    }
}
