/*
 * At Start, picks one random colour combination and applies its material and best-score background
 * colour.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Combination
{
    public Material touchedMaterial;
    public Color bestScoreBgColor;

}

public class ColorBank : MonoBehaviour
{
    public Combination[] combinations;

    // Use this for initialization
    void Start()
    {
        // The upper bound is exclusive, so an empty array leaves no valid index.
        int comb = Random.Range(0, combinations.Length);
        PlatformManager.Instance.touchedMaterial = combinations[comb].touchedMaterial;
        ScoreManager.Instance.UIBestScoreBG.color = combinations[comb].bestScoreBgColor;
    }
}
