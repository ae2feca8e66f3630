namespace DiscDetailSettingDLL
{
}
