using UnityEngine;

/// <summary>
/// Holds the stage's obstacles (tag "Obstacles"). StartGame puts them out for the round, ResetGame
/// takes them back.
/// </summary>
public class SC_StageManager : MonoBehaviour
{
    public GameObject[] Obstacles;

    public void StartGame()
    {
        foreach (GameObject obstacle in Obstacles)
        {
            obstacle.SetActive(true);
        }
    }

    public void ResetGame()
    {
        foreach (GameObject obstacle in Obstacles)
        {
            obstacle.SetActive(false);
        }
    }
}
