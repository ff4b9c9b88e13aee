using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named colours that StyleSheetConsumer components apply to their Text, Image or Button.
/// </summary>
public class StyleSheet : MonoBehaviour
{
    [Serializable]
    public class StyleSheetDeclaration
    {
        public string Name;
        public Color ValueColor;
        public Color ValuePressedColor;
    }

    public List<StyleSheetDeclaration> Declarations = new List<StyleSheetDeclaration>();

    /// <summary>
    /// Lets consumers re-apply their style every frame while editing.
    /// </summary>
    public bool LiveUpdate;

    public StyleSheetDeclaration GetStyle(string styleName)
    {
        return Declarations.Find(x => x.Name == styleName);
    }
}
