/*
 * Drives an elevator platform up and down on the server and attaches players who enter its
 * trigger. Awake takes the trigger's parent as the elevator and fixes its travel range from the
 * starting height. Each FixedUpdate advances a cycle: rise until above maxHeight, wait out
 * waitTime, then descend until below minHeight. It then stops and resumes one second later through
 * ReactivateElevatorWithDelay, which checks isOnboard. Local players are parented to the elevator
 * while inside, and remote players' rigidbody scripts are handed the elevator transform instead.
 */
using UnityEngine;

public class ElevatorTriggerScript : MonoBehaviour
{
	public bool movingDown;
    private bool canMove;
    private bool isOnboard;
	
    GameObject elevator;
    GameObject player;
    Transform savedPlayerParent;
    NetworkFPSPlayerScript fpsPlayerScript;

    public float height = 2f;
    public float waitTime = 1f;
    public float elevatorSpeed = 4f;
    public float platformHeight = 0.25f;

    float minHeight;
    float maxHeight;
    float timer;

    public void Awake()
    {
        // The elevator should be the cube that is the parent of the platform uppon which it is performed. 
        elevator = transform.gameObject.transform.parent.gameObject;
        minHeight = elevator.transform.position.y;
        maxHeight = minHeight + height;
        timer = 0;
        canMove = true;
        isOnboard = true;
        
    }

    public void OnTriggerEnter(Collider collider)
    {
        //stick the player to this elevator.
        player = collider.gameObject.transform.root.gameObject;

        //get the player script.
        fpsPlayerScript = player.GetComponent<NetworkFPSPlayerScript>();
        Network_FPSRigidbody fpsRigidbody = player.GetComponent<Network_FPSRigidbody>();

        if(fpsPlayerScript != null)
        {
            movingDown = false;
            if (fpsPlayerScript.localPlayer)
            {
                //save the player's parent transform object. 
                savedPlayerParent = player.transform.parent;
                player.transform.parent = elevator.transform;
                fpsPlayerScript.OnElevator(true);
            }
            else
            {
                // Remote players are not reparented; instead, their rigidbody script receives the
                // elevator and this trigger.
                fpsRigidbody.associatedElevator = elevator.transform;
                fpsRigidbody.elevatorTriggerScript = this;
            }
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        //dettach the player.
        fpsPlayerScript = collider.gameObject.GetComponent<NetworkFPSPlayerScript>();
        if(fpsPlayerScript != null && fpsPlayerScript.localPlayer)
        {
            // Restores the parent that was saved when the local player entered.
            fpsPlayerScript.transform.parent = savedPlayerParent;
            fpsPlayerScript.OnElevator(false);
        }
    }

    void FixedUpdate()
    {
        if (Network.isServer && canMove)
        {
            Vector3 elevatorPos = elevator.transform.position;
            // A timer of 0 means the wait has not started. Once the top is passed and the wait
            // begins, this branch is skipped until the cycle resets.
            if (elevatorPos.y <= maxHeight && timer == 0)
            {
                //move up first. if reaches max height, wait 1 second.
                elevator.transform.Translate(0, Time.deltaTime * elevatorSpeed, 0);
                movingDown = false;
            }
            else
            {
                if (timer <= waitTime)
                {
                    timer += Time.deltaTime;
                    movingDown = true;
                }
                else
                {
                    if (timer > waitTime && elevator.transform.position.y >= minHeight)
                    {
                        elevator.transform.Translate(0, (-1) * Time.deltaTime * elevatorSpeed, 0);
                        movingDown = true;
                    }
                    else
                    {
                        // Resetting timer to 0 lets the upward branch run again once canMove is
                        // restored.
                        timer = 0;
                        canMove = false;
                        movingDown = true;
                        Invoke("ReactivateElevatorWithDelay", 1);
                    }
                }
            }
        }
    }

    //reactivate elevator going up after 1 second at min height.
    public void ReactivateElevatorWithDelay()
    {
        if (isOnboard)
        {
            canMove = true;
        }
        else
        {
            canMove = false;
        }
    }
}
