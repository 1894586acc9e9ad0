/*
 * Drives the player's Animator and the character's Blend value from GameController state. While
 * the game has started and getGameStatus is false, holding the mouse button sets moveStart and
 * Blend 1. Right after a pause, the first Fire1 release only clears prevGamePaused.
 */
using UnityEngine;

public class PlayerAnimation : MonoBehaviour
{
    Animator playerAnimator;
    public GameObject gameController;
    private GameController controller;

    [SerializeField]
    private Animator characterAnimator;

    // Use this for initialization
    void Start()
    {
        playerAnimator = GetComponent<Animator>();
        controller = gameController.GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (controller.gameStarted && !controller.getGameStatus())
        {
            // This release is used up to clear the pause flag, so the click that ended the pause
            // does not also start a move.
            if (controller.prevGamePaused)
            {
                if (Input.GetButtonUp("Fire1"))
                {
                    controller.prevGamePaused = false;
                }
            }
            else if (Input.GetMouseButton(0))
            {
                playerAnimator.SetBool("moveStart", true);
                characterAnimator.SetFloat("Blend", 1);
            }
        }

        // Whenever getGameStatus is true, Blend is forced to 0 on every frame.
        if (controller.getGameStatus())
        {
            characterAnimator.SetFloat("Blend", 0);
        }
    }

    /// <summary>
    /// Resets both parameters that Update sets when a move starts.
    /// </summary>
    void animationFinished()
    {
        playerAnimator.SetBool("moveStart", false);
        characterAnimator.SetFloat("Blend", 0);
    }
}
