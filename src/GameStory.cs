using UnityEngine;

/// <summary>
/// Tutorial story: one panel shown at a time.
/// </summary>
public class GameStory : MonoBehaviour {

    public GameObject[] storyPanels;

    public void StorySequence(int step) {
        for (int i = 0; i < storyPanels.Length; i++) {
            storyPanels[i].SetActive(i == step);
        }
    }
}
