/*
 * Runs story step 3 once, when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class UITriggerInstruction : MonoBehaviour {

    public GameObject storyEvent;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            storyEvent.GetComponent<GameStory>().StorySequence(3);
            // Destroying the trigger keeps later entries from replaying the step.
            Destroy(gameObject);
        }
    }

}
