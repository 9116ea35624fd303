/*
 * Draws a bar split into segments. SetValues turns each value into a fraction of maxCapacity and,
 * if the fractions add up to more than 1, scales them down in proportion. UpdateBar then sizes
 * each piece's sprite to its fraction of the background width and places it after the previous
 * one. pieces must have at least as many entries as values.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class UIMultiProgressBar : MonoBehaviour
{
    [Serializable]
    public class SliderPiece
    {
        public float value;
        public UILabel name;
        public UISprite foreground;
    }

    public UISprite background;
    public List<SliderPiece> pieces = new List<SliderPiece>();

    public void SetValues(List<float> values, float maxCapacity)
    {
        float sum = 0;
        for (int i = 0; i < values.Count; i++)
        {
            // The compound division also writes the fraction back into the caller's list; values
            // 30 and 50 with capacity 100 become 0.3 and 0.5.
            pieces[i].value = values[i] /= maxCapacity;
            sum += pieces[i].value;
        }

        if (sum > 1)
        {
            // With fractions 0.6 and 0.8, sum 1.4 and error 0.4, the pieces become about 0.429 and
            // 0.571, which add up to 1.
            float error = sum - 1.0f;
            for (int i = 0; i < values.Count; ++i)
            {
                pieces[i].value -= (error * (pieces[i].value / sum));
            }
        }

        UpdateBar();
    }

    void UpdateBar()
    {
        Vector2 backgroundSize = background.localSize;
        Vector3 backgroundPosition = background.transform.localPosition;

        int pixelXOffset = 0;
        foreach (SliderPiece piece in pieces)
        {
            piece.foreground.SetDimensions((int)(piece.value * backgroundSize.x), (int)backgroundSize.y);
            piece.foreground.transform.localPosition = new Vector3(backgroundPosition.x + pixelXOffset, backgroundPosition.y, 0);
            // The offset reads back the sprite's size after SetDimensions, so the next piece
            // starts where this one actually ends.
            pixelXOffset += (int)( piece.foreground.localSize.x);
            // A label wider than its segment is hidden; nothing here shows it again when the
            // segment grows.
            if (piece.foreground.localSize.x < piece.name.localSize.x)
            {
                piece.name.gameObject.SetActive(false);
            }
        }
    }
}
