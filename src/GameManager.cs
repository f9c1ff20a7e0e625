/*
 * Holds the progress flags and the singleton through which scripts reach the subtitle, the jigsaw
 * panel, the car scene and the named cut scenes. StartJigsaw and StartCarScene each show their
 * object and take movement away. CompletedJigsaw, and the car scene's delayed callback, give
 * movement back and set the matching flag. Cut scenes are found by object name among active
 * objects and started without a callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[System.Serializable]
public class ObjectDialogue
{
    public string ObjName;
    public string SubText;
}

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public List<ObjectDialogue> ObjectDialogues;

    public bool CanUseTV;
    public bool HasCassete;
    public bool HasCompletedJigsaw;
    public bool HasFinishedCarGame;

    [SerializeField]
    Text Subtitle;

    [SerializeField]
    GameObject JigsawPanel;

    [SerializeField]
    GameObject CarScene;

    [SerializeField]
    float CarSceneTime;

    /// <summary>
    /// Gives the player movement, which PlayerScript starts without.
    /// </summary>
    private void Start()
    {
        instance = this;
        // PlayerScript.instance must already be set when this runs, or this line throws.
        PlayerScript.instance.CanMove = true;
    }

    public void ShowSubtitle(string text)
    {
        Subtitle.text = text;
    }

    public void StartJigsaw()
    {
        JigsawPanel.SetActive(true);
        PlayerScript.instance.CanMove = false;
    }

    public void CompletedJigsaw()
    {
        HasCompletedJigsaw = true;
        JigsawPanel.SetActive(false);
        PlayerScript.instance.CanMove = true;
    }

    /// <summary>
    /// The car game itself is not in this code: its scene is shown for CarSceneTime seconds.
    /// </summary>
    public void StartCarScene()
    {
        CarScene.SetActive(true);
        PlayerScript.instance.CanMove = false;
        // With CarSceneTime at 5, as Host sets it, the scene closes after 250 frames of 0.02 s.
        LeanTween.delayedCall(CarSceneTime, () =>
        {
            CarScene.SetActive(false);
            HasFinishedCarGame = true;
            PlayerScript.instance.CanMove = true;
        });
    }

    public void GoToNextScene()
    {
        // The next scene is the active build index plus one, for example 0 then 1.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void OnEnterPlayerBedroom()
    {
        PlayCutScene("BedroomDialogue");
    }

    public void PlayWindowDialogue()
    {
        PlayCutScene("WindowDialogue");
    }

    public void StartFlashBack(int number)
    {
        PlayCutScene("FlashBack" + number);
    }

    void PlayCutScene(string cutSceneName)
    {
        // If no active object has this name, Find returns null and this line throws.
        GameObject.Find(cutSceneName).GetComponent<CutSceneDialgoueSystem>().StartCutSceneDialogues(null);
    }
}
