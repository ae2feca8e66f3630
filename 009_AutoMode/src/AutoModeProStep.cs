namespace AutoMode
{
    /// <summary>
    /// Step of the left-hand progress list (UpdateAutoModeProgressStep): STEP1 disc ready, STEP2
    /// input ready, STEP3 image input, STEP4 file convert, STEP5 disc burn, STEP7 finish, STEP8 stop.
    /// </summary>
    enum AutoModeProStep
    {
        STEP1,
        STEP2,
        STEP3,
        STEP4,
        STEP5,
        STEP7,
        STEP8,
    }
}
