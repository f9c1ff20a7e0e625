/*
 * Moves and turns the player each frame once CanMove is set, with input taken relative to the
 * root's facing. The root carries the movement frame, while child 0 holds the model, which is
 * eased toward the input direction and counter-rotated when Q or E turns the root. A short raycast
 * blocks the step and doubles as the trigger for the puzzle scene change, and the Animator's State
 * integer is 1 only for an unblocked step.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    Animator MyAnim;
    float Angle;



    [SerializeField]
    float TurnSpeed;
    [SerializeField]
    float MoveSpeed;
    [SerializeField]
    float LerpTurnSpeed;

    public static PlayerScript instance;
    bool HasTurned;

    public bool CanMove;

    private void Start()
    {
        instance = this;
        MyAnim = GetComponentInChildren<Animator>();
        // Update does nothing until other code sets CanMove.
        CanMove = false;
    }


    private void Update()
    {
        if (!CanMove)
            return;

        Vector2 KeyboardInput = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        int State = 0;
        if (KeyboardInput.y != 0 || KeyboardInput.x != 0)
        {
            CameraFollowScript.instance.Offset.x = KeyboardInput.x * 0.5f;
            if (HasTurned)
            {
                HasTurned = false;
                Angle = 0;
            }
            State = 1;

            // Yaw of the model relative to the root: input (0,1) gives atan2 90°, so 0; (1,0)
            // gives 90; (-1,0) gives 180°, so -90.
            Angle = Mathf.Atan2(KeyboardInput.y, KeyboardInput.x);
            Angle *= Mathf.Rad2Deg;
            Angle = 90 - Angle;

            Vector3 Direction = (transform.forward * KeyboardInput.y + transform.right * KeyboardInput.x).normalized;
            RaycastHit hit;

            // The ray starts 1 unit up and, as Direction is normalized, reaches 0.5 ahead; a hit
            // cancels the step and sets State back to 0.
            if (Physics.Raycast(transform.position + Vector3.up, Direction,out hit, Vector3.Distance(transform.position,transform.position + Direction * 0.5f)))
            {
                Debug.Log(hit.collider.name);
                switch (hit.collider.name)
                {
                    case "Puzzle1Transition":
                        GameManager.instance.GoToNextScene();
                        hit.collider.gameObject.SetActive(false);
                        break;
                    default:
                        
                        break;
                }
                State = 0;
            }
            else
            {
                transform.position += Direction * Time.deltaTime * MoveSpeed;
            }

            

            transform.GetChild(0).localRotation = Quaternion.Lerp(transform.GetChild(0).localRotation, Quaternion.Euler(new Vector3(0, Angle, 0)), Time.deltaTime * LerpTurnSpeed);
        }

        if (Input.GetKey(KeyCode.Q))
        {
            HasTurned = true;
            // Child 0 turns back by the same amount, so the model keeps its world facing and only
            // the movement frame turns; Q wins if both keys are held.
            transform.Rotate(-Vector3.up * TurnSpeed * Time.deltaTime);
            transform.GetChild(0).Rotate(Vector3.up * TurnSpeed * Time.deltaTime);


        }
        else if (Input.GetKey(KeyCode.E))
        {
            HasTurned = true;
            transform.Rotate(Vector3.up * TurnSpeed * Time.deltaTime);
            transform.GetChild(0).Rotate(-Vector3.up * TurnSpeed * Time.deltaTime);

        }

        MyAnim.SetInteger("State", State);
    }
}
