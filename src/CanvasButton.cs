/*
 * Button holding a reference to its menu canvas, set by ClubhouseCanvas.Init.
 */
using UnityEngine;

public class CanvasButton : MonoBehaviour
{
    public MenuCanvas menuCanvas;
}
