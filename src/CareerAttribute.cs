/*
 * Label pair showing one career attribute's title and value; Init sets both texts.
 */
using UnityEngine;

public class CareerAttribute : MonoBehaviour
{
    public UILabel attribTitle;
    public UILabel attribValue;

    public void Init (string attributeTitle, string attributeValue)
    {
        attribTitle.text = attributeTitle;
        attribValue.text = attributeValue;
    }

}
