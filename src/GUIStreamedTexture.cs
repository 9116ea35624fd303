/*
 * Shows a looping sprite animation in place of a texture until ReplaceLoadingWithStreamedImage
 * supplies the image. The State field makes that replacement final: once it is Done, Start no
 * longer starts the animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GUIStreamedTexture : MonoBehaviour
{
    public UITexture baseTexture;
    public TextureWrapMode textureWrapMode = TextureWrapMode.Clamp;
    public float speed;
    public bool showLoadingAnimationAtStart = true;
    public UISprite loadingSprite;
    public string loadingBaseName;
    public List<string> loadingSequence;
    private State state;
    public UIPanel panel;

    /// <summary>
    /// Skipped when there are no frames, or when an image arrived before Start ran.
    /// </summary>
    private void Start()
    {
        if (this.loadingSequence.Count > 0)
        {
            if (this.showLoadingAnimationAtStart && (this.state == State.Initial))
            {
                base.StartCoroutine(this.LoadingAnimation());
            }
        }
    }

    public void Clear()
    {
        this.baseTexture.mainTexture = null;
    }

    /// <summary>
    /// Runs until stopped. It hides the texture and shows sprite names built from loadingBaseName
    /// plus each sequence entry, advancing every speed seconds and wrapping back to the first
    /// entry.
    /// </summary>
    private IEnumerator LoadingAnimation()
    {
        this.state = State.Loading;
        NGUITools.SetActive(this.loadingSprite.gameObject, true);
        NGUITools.SetActive(this.baseTexture.gameObject, false);
        this.baseTexture.mainTexture = null;
        int i = 0;
        while (true)
        {
            this.loadingSprite.spriteName = this.loadingBaseName + this.loadingSequence[i];
            yield return new WaitForSeconds(this.speed);
            i++;
            if (i >= this.loadingSequence.Count)
            {
                i = 0;
            }
        }
    }

    /// <summary>
    /// Stops the animation first, then applies the texture only if both it and the UITexture exist.
    /// The loading sprite is hidden in either case, when one is assigned.
    /// </summary>
    public void ReplaceLoadingWithStreamedImage(Texture2D texture)
    {
        base.StopAllCoroutines();
        this.state = State.Done;
        if ((texture != null) && (this.baseTexture != null))
        {
            this.baseTexture.mainTexture = texture;
            NGUITools.SetActive(this.baseTexture.gameObject, true);
            // Wrap mode is set on the texture object itself, so it applies wherever that texture
            // is used.
            this.baseTexture.mainTexture.wrapMode = this.textureWrapMode;
            this.baseTexture.color = Color.white;
        }
        if (this.loadingSprite)
        {
            NGUITools.SetActive(this.loadingSprite.gameObject, false);
        }
    }

    public void ShowLoadingAnimation()
    {
    }

    public enum LoadType
    {
        StandardTexture,
        MediaTexture
    }

    private enum State
    {
        Initial,
        Loading,
        Done
    }
}
