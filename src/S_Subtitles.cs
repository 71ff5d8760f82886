/*
 * Shows a sequence of localized subtitle lines on one TextMesh, each visible between its start and
 * end time. Awake turns every key into text through S_Locals and, if the language needs it, scales
 * the font once the GUI element has finished initiating. StartWaitForSubs runs one coroutine per
 * line, and each coroutine starts the next one, so localizationKeys, timeToStart and timeToEnd are
 * read in parallel by currentKeyIndex. StopSubtitles breaks the chain and hides the text.
 */
using UnityEngine;
using System.Collections;

public class S_Subtitles : MonoBehaviour {

    public string[] localizationKeys;
    public float[] timeToStart;
    public float[] timeToEnd;

    public TextMesh textMeshComponent;
    public S_GUI_TextMeshElement textMeshGuiScript;

    private string[] localizationStrings;
    private int currentKeyIndex;

    private float timeElapsedSinceStart;
    private float unmodifiedLastSubtitleSize;

    void Awake()
    {
        localizationStrings = new string[localizationKeys.Length];

        for (int i = 0; i < localizationStrings.Length; i++)
        {
            localizationStrings[i] = S_Locals.instance.GetCurrentLanguageString(localizationKeys[i]);
        }

        float fontModificator = S_Locals.instance.GetCurrentLanguageFontModificator();

        // A modifier within 0.01 of 1 counts as no change: 1.005 skips the coroutine, while 1.2
        // scales the font.
        if (Mathf.Abs(fontModificator - 1) > 0.01f)
        {
            StartCoroutine(ModifyFontSizeToLanguage(fontModificator));
        }
    }

    IEnumerator ModifyFontSizeToLanguage(float fontModificator)
    {
        //wait for textMesh element to get animated onto position
        while(!textMeshGuiScript.IsInititated())
        {
            yield return null;
        }

        textMeshComponent.characterSize *= fontModificator;
        // The saved size is scaled too, so restoring it at the end of a line keeps the language
        // scaling: a size of 1 with a modifier of 1.2 restores to 1.2.
        unmodifiedLastSubtitleSize *= fontModificator;
    }

    public void StartWaitForSubs()
    {
        StartCoroutine(WaitForSubs());
    }

    public IEnumerator WaitForSubs()
    {
        textMeshComponent.text = localizationStrings[currentKeyIndex];

        //show subs at certain time in video
        unmodifiedLastSubtitleSize = textMeshComponent.characterSize;
        // The per-key modifier stacks on the current size and is undone at the end of the line.
        // For example, 1.2 * 0.8 gives 0.96 while the line shows, then 1.2 again.
        textMeshComponent.characterSize *= S_Locals.instance.GetFontModificator(localizationKeys[currentKeyIndex]);

        // timeElapsedSinceStart is never reset, so the times count from the first StartWaitForSubs
        // call. A line ending at 5 followed by one starting at 6 waits only one more second.
        while(timeElapsedSinceStart < timeToStart[currentKeyIndex])
        {
            timeElapsedSinceStart += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        textMeshComponent.renderer.enabled = true;

        while (timeElapsedSinceStart < timeToEnd[currentKeyIndex])
        {
            timeElapsedSinceStart += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        //hide subs at certain time in video
        textMeshComponent.renderer.enabled = false;
        textMeshComponent.characterSize = unmodifiedLastSubtitleSize;

        currentKeyIndex++;

        // The chain stops after the last key, and the text stays hidden.
        if(currentKeyIndex < localizationStrings.Length)
        {
            StartWaitForSubs();
        }
    }

    public void StopSubtitles()
    {
        // This also stops the font-size coroutine if it is still waiting for the element.
        StopAllCoroutines();
        textMeshComponent.renderer.enabled = false;
    }
}
