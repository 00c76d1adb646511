/*
 * Implements a single-line text entry drawn as bracketed GUIText with a blinking cursor.
 * ProcessString updates the content through InputManager and keeps a parallel mask that records
 * typed keys as '+' and erased ones as '-'. Every assignment to Selected resets the content to
 * DefaultContent and empties the mask. ToggleSelected hands the content and mask to Target when
 * called on a selected field. Forced fields cannot be deselected, and freezing keeps the text
 * drawn, in the inactive color, after deselection.
 */
using System;
using UnityEngine;

public class InputField : MonoBehaviourExtended
{
    /// <summary>
    /// ToggleSelected does not submit content that is exactly this one character.
    /// </summary>
    public static char CommandChar = ':';

    public bool Forced;
    public bool Dependent;
    public float BlinkInterval = 1.0f;
    public string DefaultContent = string.Empty;
    public TextInputTarget Target;

    private bool selected;
    private bool cursor;
    private bool frozen;

    private string content = string.Empty;
    private string inputMask = string.Empty;

    private float blinkCountdown = 1.0f;

    public bool Selected
    {
        get
        {
            return selected;
        }
        set
        {
            // Blink reset and fade run only on a real change, but content and mask are reset on
            // every assignment, so setting true on an already selected field clears the typed
            // text.
            if (selected != value)
            {
                blinkCountdown = BlinkInterval;
                cursor = false;
                iTween.FadeTo(gameObject, value ? 1.0f : 0.0f, 0.5f);
            }
            selected = value;
            content = DefaultContent;
            inputMask = string.Empty;
        }
    }

    private void Awake()
    {
        OptionsManager.OnColorSchemeChanged += SetColorScheme;
        SetColorScheme(OptionsManager.GetActiveColor(), OptionsManager.GetInactiveColor(), OptionsManager.GetShadowColor(), OptionsManager.GetBackgroundColor());
    }

    protected void OnDestroy()
    {
        OptionsManager.OnColorSchemeChanged -= SetColorScheme;
    }

    public void SetColorScheme(Color active, Color inactive, Color shadow, Color background)
    {
        // Mirrors the color rule in OnGUI, which reapplies it every GUI pass anyway.
        if(frozen && !Selected)
        {
            GetComponent<GUIText>().color = inactive;
        }
        else
        {
            GetComponent<GUIText>().color = OptionsManager.GetPlayerColor(0);
        }
    }

    public void UpdateDefaultContent(string defaultContent)
    {
        // Typed text survives a default change; e.g. content "ab" stays "ab" when the old default
        // was empty.
        if(content == DefaultContent)
        {
            content = defaultContent;
        }
        DefaultContent = defaultContent;
    }

    public bool Empty
    {
        get
        {
            return content == string.Empty;
        }
    }

    public void ToggleSelected()
    {
        // Captured before the Selected setter overwrites them; on an unselected field both are
        // empty, so nothing is submitted.
        string content = Selected ? this.content : string.Empty;
        string inputMask = Selected ? this.inputMask : string.Empty;

        // A forced field stays selected; any other field flips.
        Selected = !Selected || Forced;

        // Empty input and a lone CommandChar are dropped, e.g. ":" is not sent but ":x" is.
        if(content != string.Empty && content != CommandChar + string.Empty)
        {
            Target.OnTextInput(content, inputMask);
        }
    }

    public void Freeze(bool freeze)
    {
        frozen = freeze;

        // Unfreezing leaves DefaultContent unchanged.
        if(freeze)
        {
            // Make sure that we submit the partially entered content
            DefaultContent = content;
        }
    }

    public void Abort(bool playerTriggered)
    {
        // Sounds play only for player-triggered aborts of a selected field; a forced field that is
        // already empty plays the miss sound.
        if(playerTriggered && Selected)
        {
            if(Forced && content == string.Empty)
            {
                EffectsManager.PlayAbortMissSound(LocalPlayerId);
            }
            else
            {
                EffectsManager.PlayAbortHitSound(LocalPlayerId);
            }
        }

        // A selected forced field stays selected and only has its content emptied.
        if (!Forced)
        {
            Selected = false; // Cannot abort a forced input field
        }
        else if(Selected)
        {
            content = string.Empty;
        }
    }

    public void ProcessString(string inputString)
    {
        content = InputManager.ApplyTextInput(content, inputString);

        // The mask is built from the raw characters; e.g. typing "ab", a backspace, then "c" gives
        // "+-+"; a backspace with no '+' left changes nothing.
        foreach(char character in inputString)
        {
            if(character == '\n' || character == '\r')
            {
                // Do not track these keys
                continue;
            }
            if(character == '\b')
            {
                if(inputMask.Length != 0 && inputMask.Contains("+"))
                {
                    // Remove the most recent added character from the mask
                    char[] chars = inputMask.ToCharArray();
                    chars[inputMask.LastIndexOf('+')] = '-';
                    inputMask = new string(chars);
                }
            }
            else
            {
                inputMask += '+';
            }
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Dependent fields are not registered with DynamicObjects.
        if (!Dependent)
        {
            DynamicObjects.AddOtherElements(gameObject);
        }
    }

    private void OnGUI()
    {
        if(frozen && !Selected)
        {
            GetComponent<GUIText>().color = OptionsManager.GetInactiveColor();
        }
        else
        {
            GetComponent<GUIText>().color = OptionsManager.GetPlayerColor(0);
        }

        // A non-breaking space stands in for the hidden cursor so the width does not jump; e.g. "[
        // hi| ]".
        GetComponent<GUIText>().text = (Selected || frozen) ? "[ " + content + (cursor ? '|' : '\u00A0') + " ]" : string.Empty;
    }

    // Update is called once per frame
    protected void Update()
    {
        // Counts down even while unselected; a change of Selected resets it.
        blinkCountdown -= Time.deltaTime;

        // The cursor flips every BlinkInterval seconds while selected.
        if (Selected && blinkCountdown <= 0.0f)
        {
            cursor = !cursor;
            blinkCountdown = BlinkInterval;
        }
    }

    public Rect GetScreenRect()
    {
        return GetComponent<GUIText>().GetScreenRect();
    }
}
