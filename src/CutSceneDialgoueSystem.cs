using UnityEngine;

public class CutSceneDialgoueSystem : MonoBehaviour
{
    [SerializeField]
    string[] Dialogues;

    [SerializeField]
    float LineTime;

    /// <summary>
    /// Shows each line for LineTime seconds, then clears the subtitle and calls onFinished, which
    /// may be null.
    /// </summary>
    public void StartCutSceneDialogues(System.Action onFinished)
    {
        ShowLine(0, onFinished);
    }

    void ShowLine(int index, System.Action onFinished)
    {
        if (index == Dialogues.Length)
        {
            GameManager.instance.ShowSubtitle("");
            if (onFinished != null)
                onFinished();
            return;
        }

        GameManager.instance.ShowSubtitle(Dialogues[index]);
        LeanTween.delayedCall(LineTime, () => { ShowLine(index + 1, onFinished); });
    }
}
