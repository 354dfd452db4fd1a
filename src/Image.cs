/// <summary>
/// An image of the game's resources.
/// </summary>
public class Image
{
	public System.Drawing.Bitmap texture;

	public Image(System.Drawing.Bitmap texture)
	{
		this.texture = texture;
	}

	public int getWidth()
	{
		return texture.Width;
	}

	public int getHeight()
	{
		return texture.Height;
	}
}
