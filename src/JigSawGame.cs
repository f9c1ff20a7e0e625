/*
 * Lays out a UI jigsaw: at start each piece under JumbledImage gets one of the CorrectOrder
 * sprites, picked at random, and no sprite is given twice. A piece passed to OnMousePressed
 * follows the mouse every frame until OnMouseReleased drops it into an empty holder under the
 * pointer, or back to JumbledImage. After each drop the holders are checked in child order, and
 * GameManager is told when all match.
 */
using System.Collections.Generic;
using UnityEngine;

public class JigSawGame : MonoBehaviour
{
    [SerializeField]
    private Sprite[] CorrectOrder;

    [SerializeField]
    private RectTransform Holders;

    Transform SelectedSprite;

    [SerializeField]
    Vector2 HolderSize;

    [SerializeField]
    Transform JumbledImage;
    // Start is called before the first frame update
    void Start()
    {
        GenerateRandom();
    }

    void GenerateRandom()
    {
        List<Sprite> swaps = new List<Sprite>();

        for (int i=0;i<CorrectOrder.Length;i++)
        {
            swaps.Add(CorrectOrder[i]);
        }

        for(int i=0;i<JumbledImage.childCount;i++)
        {
            // Removing the drawn sprite from the list keeps it from going to a second piece.
            int swapImage = Random.Range(0, swaps.Count);
            JumbledImage.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = swaps[swapImage];
            swaps.RemoveAt(swapImage);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if(SelectedSprite != null)
        {
            SelectedSprite.position = Input.mousePosition;
        }
    }

    public void OnMousePressed(Transform t)
    {
        SelectedSprite = t;
        // Reparenting to this object lifts the piece out of its holder or the jumbled area while
        // it is dragged.
        SelectedSprite.parent = transform;
    }

    public void OnMouseReleased()
    {
        if(SelectedSprite == null)
        {
            return;
        }

        RectTransform Mbox = GetEnteredBox();
        // A drop outside every holder, or onto a holder that already has a piece, sends the piece
        // back to JumbledImage.
        if (Mbox == null)
        {
            SelectedSprite.parent = JumbledImage;
        }
        else if (Mbox.childCount > 0)
        {
            SelectedSprite.parent = JumbledImage;
        }
        else
        {
            SelectedSprite.parent = Mbox;
        }
        SelectedSprite.localPosition = Vector3.zero;
        SelectedSprite = null;

        // check counts the leading holders with the right sprite and stops at the first empty or
        // wrong one; with three pieces and the second one wrong, check ends at 1.
        int check = 0;
        foreach(Transform children in Holders)
        {
            if(children.childCount == 0)
            {
                break;
            }
            if (children.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite == CorrectOrder[check])
            {
                check = check + 1;
            }
            else
            {
                break;
            }
        }

        if(check == CorrectOrder.Length)
        {
            GameManager.instance.CompletedJigsaw();
            Debug.Log("Completed Level");
        }
    }

    RectTransform GetEnteredBox()
    {
        Vector2 CurrentPosColliding = Input.mousePosition;
        foreach(RectTransform box in Holders)
        {
            Vector3 BoxPos = box.position;
            // The mouse must lie strictly inside a HolderSize box centred on the holder, so a
            // point on an edge misses it; the first holder that matches is returned.
            if (CurrentPosColliding.x < BoxPos.x + HolderSize.x / 2 && CurrentPosColliding.x > BoxPos.x - HolderSize.x / 2 && CurrentPosColliding.y < BoxPos.y + HolderSize.y / 2 && CurrentPosColliding.y > BoxPos.y - HolderSize.y / 2)
            {
                return box;
            }
        }
        return null;
    }
}
