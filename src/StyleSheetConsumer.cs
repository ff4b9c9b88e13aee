/*
 * Colors the Text, Image and Button on its own GameObject from a StyleSheet declaration, looked up
 * by the StyleName enum value as a string. Start finds the first StyleSheet in the scene and
 * applies the declaration once. In the editor, with the sheet's LiveUpdate set, Update reapplies
 * it every frame, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[ExecuteInEditMode]
public class StyleSheetConsumer : MonoBehaviour
{
    private bool isEditorMode;

    public StyleNames StyleName;

    private StyleSheet.StyleSheetDeclaration _style;
    private StyleSheet styles;

    
    public void Start()
    {
        // Application.isEditor is true in both edit mode and play mode inside the editor, so live
        // updates also run while playing there.
        this.isEditorMode = Application.isEditor;
        this.styles = FindObjectOfType<StyleSheet>();

        if (this.styles != null)
        {
            _style = this.styles.GetStyle(this.StyleName.ToString());
            if (_style != null)
            {
                this.ApplyStyle(_style);
            }
        }
    }

    private void ApplyStyle(StyleSheet.StyleSheetDeclaration specificStyle)
    {
        this.SetColor(specificStyle);
    }

    private void SetColor(StyleSheet.StyleSheetDeclaration rule)
    {

        Text textElement = GetComponent<Text>();
        if (textElement != null)
        {
            textElement.color = rule.ValueColor;
        }

        Image image = GetComponent<Image>();
        if (image != null)
        {
            image.color = rule.ValueColor;
        }

        Button buttonElement = GetComponent<Button>();
        if (buttonElement != null && buttonElement.targetGraphic != null)
        {
            ColorBlock buttonColors = new ColorBlock();
            buttonColors.normalColor = rule.ValueColor;
            buttonColors.highlightedColor = rule.ValueColor;
            buttonColors.pressedColor = rule.ValuePressedColor;
            buttonColors.colorMultiplier = 1.0f;
            buttonColors.fadeDuration = 0.13f;
            // When this Image is the button's target graphic, Unity multiplies the tint colors
            // with the graphic's color. Setting it to white lets the ColorBlock alone decide the
            // look.
            if (image != null)
                image.color = Color.white;

            buttonElement.colors = buttonColors;
        }
    }

    public void Update()
    {
        if (this.isEditorMode && this.styles != null && this.styles.LiveUpdate == true)
        {
            // Once a declaration is found it is kept, so a StyleName changed later is not looked
            // up again.
            if (_style == null && this.styles != null)
            {
                _style = this.styles.GetStyle(this.StyleName.ToString());
            }

            if (_style != null)
            {
                this.ApplyStyle(_style);
            }
        }
    }
}
