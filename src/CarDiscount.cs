/// <summary>
/// Lists the targets a car discount can apply to, with All covering every one.
/// </summary>
public enum CarDiscount { All, IT, FR, DE, JP, US, UK }
