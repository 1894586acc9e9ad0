using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using System.Collections.Generic;
using Fabric.Answers;

///Attached to the vehicle prefabs; in the case of collision with the player it 
///ends the game and loads the game over scene
public class PlayerCollision : MonoBehaviour
{
    private GameObject gameController;
    private GameController controller;

    // Use this for initialization
    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController");
        controller = gameController.GetComponent<GameController>();

    }

    void OnTriggerEnter(Collider collider)
    {
        // Only a collider tagged "Player" ends the run. Other triggers are ignored.
        if (collider.gameObject.tag == "Player") // Collider tag must be "Player"
        {
            
            // Set first, so scripts checking the game state, such as the wheel rotation, stop on
            // this frame.
            controller.setGameOver();

            // The lane spawner started them, so only it can stop them.
            LaneSpawner laneSpawner = FindObjectOfType<LaneSpawner>();
            foreach (Coroutine routine in controller.getCoroutines())
            {
                laneSpawner.StopCoroutine(routine);
            }

            // Stop the vehicle's movememnt.
            VehicleMover vehicleMover = gameObject.GetComponent<VehicleMover>();
            vehicleMover.setSpeed(0f);

            // Player should no longer control the taxi, so we disable the taxi's animator
            Animator playerAnimator = collider.gameObject.GetComponent<Animator>();
            playerAnimator.enabled = false;

            // Play the crash sound.
            AudioSource[] audioSource = gameObject.GetComponents<AudioSource>();
            // The vehicle needs at least three AudioSources. The third one is the crash sound.
            audioSource[2].Play();

            //behaviors related to player's death
            StartCoroutine(ChangeScene());
        }
    }

    private IEnumerator ChangeScene()
    {
        VRCameraFade cameraFade = Camera.main.GetComponent<VRCameraFade>();
        cameraFade.GameOverFadeOut(2f);

        
        // The wait matches the 2-second white fade, so scene 2 loads at full white.
        yield return new WaitForSeconds(2f);   //for game over effect to end

        SceneManager.LoadScene(2);
    }
}
