using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's score marks: one mark per round win that the match needs. ScoreCheck lights the
/// first score marks and leaves the rest dark.
/// </summary>
public class SC_ScoreUIManager : MonoBehaviour
{
    public GameObject[] ScoreMarks;

    public void SetWinningScore(int WinningScore)
    {
        for (int i = 0; i < ScoreMarks.Length; i++)
        {
            ScoreMarks[i].SetActive(i < WinningScore);
        }
    }

    public void ScoreCheck(int Score)
    {
        for (int i = 0; i < ScoreMarks.Length; i++)
        {
            ScoreMarks[i].GetComponent<Image>().color = i < Score ? Color.white : Color.black;
        }
    }
}
