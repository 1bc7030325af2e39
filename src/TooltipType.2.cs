/// <summary>
/// Member order sets integer values; appending keeps existing ones stable.
/// </summary>
public enum TooltipType
{
    GardenTileTooltip,
    UpgradeTooltip,
    ArtefactTooltip
}
