/// <summary>
/// Paint style of a car part such as the hood. MAIN_COLOR is first, so a car with no saved style
/// reads as stock.
/// </summary>
public enum CAR_PARTS_STYLE
{
    MAIN_COLOR,
    CARBON,
    CUSTOM_COLOR
}
