namespace MenuTemplateDll
{
    /// <summary>
    /// Disc menu kind the template select program offers templates for.
    /// </summary>
    public enum MenuType
    {
        MeunType_VIDEO,
        MeunType_HDMV,
        MeunType_BDJAVA
    }

    /// <summary>
    /// Result of launching the template select program and of reading its output.xml back
    /// (same numbering as DiscDetailSettingDLL.TemujinError).
    /// </summary>
    public enum MenuTemplateError
    {
        MENUTEMPLATEERROR_UNKNOWERROR = 0,
        MENUTEMPLATEERROR_PROJECTFILELOST = 1,
        MENUTEMPLATEERROR_PROJECTFILEWRONG = 2,
        MENUTEMPLATEERROR_CANNOTEXCUTEMENUTEMPLATE = 3,
        MENUTEMPLATEERROR_SUCCESS = 4
    }
}
