/// <summary>
/// Languages that StrUtil.GetText can be asked for.
/// </summary>
public enum Language
{
    CHS
}
