/*
 * Writes a reward's display name into its label when Init is called.
 */
using UnityEngine;

public class UnlockRewardEntry : MonoBehaviour
{
    public UILabel displayName;

    public void Init(string displayName)
    {
        this.displayName.text = displayName;
    }
}
