/// <summary>
/// Declares the GAAdMobIntegration class, which has no fields or methods.
/// </summary>
public class GAAdMobIntegration {
}
