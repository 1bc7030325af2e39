/// <summary>
/// Prefixes that group the effect types in the AddTypeMenu type picker.
/// </summary>
internal abstract class EffectNames
{
    // Базовые
    public const string BaseStat = "0. BaseStats/";

    // Ветка катманов
    public const string CatmanLine = "1. CatmanLine/";

    // Ветка шляпника
    public const string HatterLine = "2. HatterLine/";

    // Ветка насыщения
    public const string SuckingLine = "3. SuckingLine/";

}
