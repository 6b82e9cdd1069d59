/// <summary>
/// Shader colour properties by name; ToString() gives the name that Material.SetColor takes.
/// </summary>
public enum ShaderColor {
	_Color,
	_EmissionColor
}
