/*
 * Gathers alpha proposals from other scripts; each Update that has any pending applies their
 * maximum to the graphic and then clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlphaCollab : MonoBehaviour
{
    private MaskableGraphic graphic;
    private List<float> suggestedAlphas = new List<float>();

    void Awake()
    {
        graphic = GetComponent<MaskableGraphic>();
    }

    void Update()
    {
        if (suggestedAlphas.Count == 0)
        {
            return;
        }
        Color color = graphic.color;
        // Seeding from the first proposal leaves the current alpha out of the max: proposals 0.2
        // and 0.5 yield 0.5 even if alpha was 1.
        color.a = suggestedAlphas[0];
        foreach (float alpha in suggestedAlphas)
        {
            color.a = Mathf.Max(color.a, alpha);
        }
        graphic.color = color;
        suggestedAlphas = new List<float>();
    }

    public void SuggestAlpha(float alpha)
    {
        suggestedAlphas.Add(alpha);
    }
}
