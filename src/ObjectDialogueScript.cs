/*
 * Drives clickable props: OnInteract picks a behaviour by the GameObject's name, updates shared
 * flags on GameManager, EntrancePuzzle or Stage3Script, then sends DefaultText to
 * GameManager.ShowSubtitle. Start caches the local position so the drawer, pot and doormat can
 * slide from it and back to it. The props form chains through shared state: the baby photo and
 * drawing report to Stage3Script, which enables CanUseTV; that lets the cassette set HasCassete,
 * which the TV needs. The hiding spots share EntrancePuzzle's find count and key object, and the
 * main door checks HasKey.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class ObjectDialogueScript : MonoBehaviour
{
    /// <summary>
    /// Last line chosen for this object. It persists between clicks, so once the latch is cleared
    /// every later click repeats it, and cases that set no text, such as Jigsaw, pass on whatever
    /// it already held.
    /// </summary>
    string DefaultText;
    /// <summary>
    /// Captured once in Start; every slide tween below measures its target from it and returns to
    /// it.
    /// </summary>
    Vector3 InitialPosition;
    private bool isInteractable = true;

    private void Start()
    {
        InitialPosition = transform.localPosition;
    }

    /// <summary>
    /// One-shot latch: the first call runs the switch and clears isInteractable. Later calls skip
    /// the switch and only show the last DefaultText again. Only the drawer, the TV without the
    /// cassette, the cassette before the TV is unlocked and the locked door set the latch back.
    /// </summary>
    public void OnInteract()
    {
        if (isInteractable)
        {
            isInteractable = false;

            int number = 0;
            Debug.Log(gameObject.name);
            switch (gameObject.name)
            {
                case "Jigsaw":
                    // Sets no DefaultText, so the subtitle below shows whatever the field held
                    // before.
                    GameManager.instance.StartJigsaw();
                    break;

                case "Drawer":
                    // Each click opens or closes it. The direction comes from the current local z,
                    // so this assumes the closed position is below 0.2 and the open one above it.
                    // The open position is 0.3 past the start.
                    if (transform.localPosition.z < 0.2f)
                        LeanTween.moveLocalZ(gameObject, InitialPosition.z + 0.3f, 0.5f);
                    else
                        LeanTween.moveLocalZ(gameObject, InitialPosition.z, 0.5f);
                    isInteractable = true;
                    break;


                case "Cassete":
                    // CanUseTV is set by Stage3Script after two cutscene dialogues finish; until
                    // then the cassette only gives a hint and stays clickable.
                    if (GameManager.instance.CanUseTV)
                    {
                        DefaultText = "Here you are!... I don’t even remember what my high score was last time… lets check ";
                        // The TV case reads this flag, and deactivating the cassette means it
                        // cannot be clicked again.
                        GameManager.instance.HasCassete = true;
                        gameObject.SetActive(false);
                    }
                    else
                    {
                        DefaultText = "I think this is my cassete for super driver.";
                        isInteractable = true;
                    }
                    break;


                case "TV":
                    if (GameManager.instance.HasCassete)
                    {
                        // The latch stays cleared here, so the car scene can be started only once
                        // from this object.
                        GameManager.instance.StartCarScene();
                        DefaultText = "  ";
                    }
                    else
                    {
                        DefaultText = "I see the tv is still here";
                        isInteractable = true;
                    }
                    break;

                case "BabyPhoto":
                    // Passes Stage3Script.DialogueFinished as the end callback, and the return
                    // skips ShowSubtitle for this click; the latch stays cleared, so this cutscene
                    // starts only once.
                    GameObject.Find("BabyPhotoDialogue").GetComponent<CutSceneDialgoueSystem>().StartCutSceneDialogues(Stage3Script.instance.DialogueFinished);
                    return;
                case "Drawing":
                    GameObject.Find("DrawingDialogue").GetComponent<CutSceneDialgoueSystem>().StartCutSceneDialogues(Stage3Script.instance.DialogueFinished);
                    return;


                case "MainDoorKey":
                    DefaultText = "Now to open that door.";
                    // This flag is what the main door checks, and the key object is deactivated so
                    // it cannot be taken twice.
                    EntrancePuzzle.instance.HasKey = true;
                    EntrancePuzzle.instance.MainDoorKey.SetActive(false);
                    break;
                case "ArchLight":
                    number = EntrancePuzzle.instance.GetFindNumber();
                    // When the find count is 3, this spot is where the key is shown, placed 0.07
                    // units above its position.
                    if (number == 3)
                    {
                        EntrancePuzzle.instance.MainDoorKey.SetActive(true);
                        EntrancePuzzle.instance.MainDoorKey.transform.position = transform.position + Vector3.up * 0.07f;
                    }
                    // Counts outside 0 to 3 match no case here or in the matching switches below,
                    // and leave DefaultText as it was.
                    switch (number)
                    {
                        case 0:
                            DefaultText = "I thought it would be in this stupid place where everyone keeps it generally.";
                            break;
                        case 1:
                            DefaultText = "Man, did she even keep it or did she forget?";
                            break;
                        case 2:
                            DefaultText = "When does this quest end? One more try and I'm going to take a flight back.";
                            break;
                        case 3:
                            DefaultText = "Oh right! I remember she always said it was here and I forgot as I always do.";
                            break;
                    };
                    break;
                case "MainDoor":
                    if (EntrancePuzzle.instance.HasKey)
                    {
                        // The door counts as closed only when its local y angle is exactly 0; any
                        // other angle sends it shut.
                        if (transform.localEulerAngles.y == 0)
                        {
                            GetComponent<Animator>().SetBool("openDoor", true);
                            // These texts are only shown on later clicks: the return below skips
                            // ShowSubtitle and leaves the latch cleared, so those clicks replay
                            // the text without changing the Animator again.
                            DefaultText = "Let's just shut that door.";
                        }
                        else
                        {
                            GetComponent<Animator>().SetBool("openDoor", false);
                            DefaultText = "Finally I'm inside!";
                        }
                        return;
                    }
                    else
                    {
                        DefaultText = "I need to find the key to open this stupid door.";
                        isInteractable = true;
                    }
                    break;

                case "Pot":
                    number = EntrancePuzzle.instance.GetFindNumber();
                    // Below 3 the pot slides 0.5 along local x over 0.4 s, waits 1 s and slides
                    // back; at 3 it slides out and stays with the key shown. A count above 3
                    // neither moves it nor shows the key.
                    if (number < 3)
                        LeanTween.moveLocalX(gameObject, InitialPosition.x + 0.5f, 0.4f).setOnComplete(() => { LeanTween.delayedCall(1f, () => { LeanTween.moveLocalX(gameObject, InitialPosition.x, 0.4f); }); });
                    else if (number == 3)
                    {
                        EntrancePuzzle.instance.MainDoorKey.SetActive(true);
                        EntrancePuzzle.instance.MainDoorKey.transform.position = transform.position + Vector3.up * 0.07f;
                        LeanTween.moveLocalX(gameObject, InitialPosition.x + 0.5f, 0.4f);
                    }

                    switch (number)
                    {
                        case 0:
                            DefaultText = "I thought it would be in this stupid place where everyone keeps it generally.";
                            break;
                        case 1:
                            DefaultText = "Man, did she even keep it or did she forget?";
                            break;
                        case 2:
                            DefaultText = "When does this quest end? One more try and I'm going to take a flight back.";
                            break;
                        case 3:
                            DefaultText = "Oh right! I remember she always said it was here and I forgot as I always do.";
                            break;
                    };
                    break;

                case "Doormat":
                    number = EntrancePuzzle.instance.GetFindNumber();
                    // Same slide-out and return rule as the pot, measured from this object's own
                    // start position.
                    if (number < 3)
                        LeanTween.moveLocalX(gameObject, InitialPosition.x + 0.5f, 0.4f).setOnComplete(() => { LeanTween.delayedCall(1f, () => { LeanTween.moveLocalX(gameObject, InitialPosition.x, 0.4f); }); });
                    else if (number == 3)
                    {
                        EntrancePuzzle.instance.MainDoorKey.SetActive(true);
                        EntrancePuzzle.instance.MainDoorKey.transform.position = transform.position + Vector3.up * 0.07f;
                        LeanTween.moveLocalX(gameObject, InitialPosition.x + 0.5f, 0.4f);
                    }

                    switch (number)
                    {
                        case 0:
                            DefaultText = "I think it should be in this stupid place where everyone keeps it generally.";
                            break;
                        case 1:
                            DefaultText = "Man, did she even keep it or did she forget?";
                            break;
                        case 2:
                            DefaultText = "When does this quest end? One more try and I'm going to take a flight back.";
                            break;
                        case 3:
                            DefaultText = "Oh right! I remember she always said it was here and I forgot as I always do.";
                            break;
                    };
                    break;

                case "Rock":
                    // Like the other hiding spots, the rock reveals the key on its spot at 3.
                    number = EntrancePuzzle.instance.GetFindNumber();
                    // Unlike the pot and doormat, the rock never moves.
                    if (number == 3)
                    {
                        EntrancePuzzle.instance.MainDoorKey.SetActive(true);
                        EntrancePuzzle.instance.MainDoorKey.transform.position = transform.position + Vector3.up * 0.07f;
                    }

                    switch (number)
                    {
                        case 0:
                            DefaultText = "I think it should be in this stupid place where everyone keeps it generally.";
                            break;
                        case 1:
                            DefaultText = "Man, did she even keep it or did she forget?";
                            break;
                        case 2:
                            DefaultText = "When does this quest end? One more try and I'm going to take a flight back.";
                            break;
                        case 3:
                            DefaultText = "Oh right! I remember she always said it was here and I forgot as I always do.";
                            break;
                    };

                    break;
                case "Capsule":
                    // Raises it one world unit; the latch is not reset, so this happens only on
                    // the first click.
                    transform.position += Vector3.up;
                    DefaultText = "This is the capsule that used to be the player";
                    break;


                default:
                    // Any other name is looked up in GameManager.ObjectDialogues by exact ObjName;
                    // with no entry, a generic line built from the object's name is used.
                    var ob = GameManager.instance.ObjectDialogues.Find(o => o.ObjName == gameObject.name);
                    if (ob != null)
                        DefaultText = ob.SubText;
                    else
                        DefaultText = $"That's a nice {gameObject.name}";

                    break;
            }
        }

        // Runs on every click, latched or not, so a cleared latch still repeats the last chosen
        // line.
        GameManager.instance.ShowSubtitle(DefaultText);
    }
}
