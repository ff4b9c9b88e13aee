/// <summary>
/// Names the UI styles for text, buttons, inputs, backgrounds and modal layers, with None as zero.
/// </summary>
public enum StyleNames {
    None = 0,
    PrimaryText,
    PrimaryButton,
    PrimaryButtonBackground,
    FloatingButton,
    FloatingButtonBackground,
    InputText,
    InputPlaceholder,
    AppBackground,
    ModalText,
    NoteText,
    ModalBackground,
    ModalContentBackground,
    ModalBlackout,
    InlineButton,
}
