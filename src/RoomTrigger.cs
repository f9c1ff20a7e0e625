/*
 * Fires story events when the Player-tagged collider enters a named volume: the bedroom once the
 * car game is finished and the window once the jigsaw is done.
 */
using UnityEngine;


[RequireComponent(typeof(Collider))]
public class RoomTrigger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player")
        {

            if(this.gameObject.name == "BedroomTrigger")
            {
                if(GameManager.instance.HasFinishedCarGame)
                {
                    GameManager.instance.OnEnterPlayerBedroom();
                    // Deactivating only after the event runs keeps the trigger armed if the player
                    // enters before the flag is set.
                    this.gameObject.SetActive(false);
                }
            }else if(this.gameObject.name == "WindowTrigger")
            {
                if(GameManager.instance.HasCompletedJigsaw)
                {
                    GameManager.instance.PlayWindowDialogue();
                    this.gameObject.SetActive(false);
                }
            }
        }
    }
}
