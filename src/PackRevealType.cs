/*
 * Writes the awarded item count on a pack reveal banner, so 8 gives "8 ITEMS AWARDED".
 */
using Baseball.DAO.Results;
using UnityEngine;

public class PackRevealType : MonoBehaviour
{
    [Header("Label")]
    public UILabel awardCount;

    public void Init(int count)
    {
        awardCount.text = string.Format("{0} ITEMS AWARDED", count);
    }
}
