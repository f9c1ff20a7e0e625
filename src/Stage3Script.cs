/*
 * Counts finished cutscene dialogues and, on the second, enables the TV and starts flashback 0.
 */
using UnityEngine;

public class Stage3Script : MonoBehaviour
{
    public static Stage3Script instance;

    int DialguesWatched;

    private void Start()
    {
        instance = this;
    }

    public void DialogueFinished()
    {
        DialguesWatched++;

        // An exact match, so calls after the second change nothing.
        if(DialguesWatched == 2)
        {
            GameManager.instance.CanUseTV = true;
            GameManager.instance.StartFlashBack(0);
        }
    }
}
