/*
 * Copies StaticVariables.Score into the attached Text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{

    private void Update()
    {
        transform.GetComponent<Text>().text = StaticVariables.Score.ToString();

    }
}
