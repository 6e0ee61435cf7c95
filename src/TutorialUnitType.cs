public enum TutorialUnitType
{
    /// <summary>
    /// Numbered 0..7 in declaration order, so reordering renumbers them.
    /// </summary>
    TutorialFinger,
    TutorialLeftArrow,
    TutorialRightArrow,
    TutorialUpArrow,
    TutorialDownArrow,
    TutorialWindowWithBtn,
    TutorialWindowWithNoBtn,
    TutorialWindowWithSprite,
}
