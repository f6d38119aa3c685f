/*
 * Animates up to two texture properties on the material of this object's UI Image. Each fixed step
 * moves a phase by its Shift speed, wrapped into 0 to 1. The phase, or a sine of it times the
 * amplitude, is added to the base value and written to the texture's offset or, with UseTiling, to
 * its scale. Disabling or quitting restores the base values. The second texture is touched only
 * when the first one exists and is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextureScroller : MonoBehaviour
{
    #region Field

    public string FirstTextureName;
    public Vector2 FirstTextureOffset;
    public Vector2 FirstTextureShift;
    public float FirstPingPongAmplitude = 1f;
    public bool FirstPingPong;
    public bool FirstUseTiling;
    public string SecondTextureName;
    public Vector2 SecondTextureOffset;
    public Vector2 SecondTextureShift;
    public float SecondPingPongAmplitude = 1f;
    public bool SecondPingPong;
    public bool SecondUseTiling;

    private Material _material;
    private Vector2 _shift1;
    private Vector2 _shift2;

    #endregion



    #region Method

    public void Start()
    {
        var graphic = GetComponent<Image>();
        _material = graphic.material;
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the scroll speed does not
    /// depend on frame rate.
    /// </summary>
    public void FixedUpdate()
    {
        UpdateTextures();
    }

    private void UpdateTextures()
    {
		if( _material == null )
			return;

		if( _material.HasProperty( FirstTextureName) && _material.GetTexture( FirstTextureName) != null )
		{
			//sync offset

			_shift1 = CycleVector(_shift1 + FirstTextureShift * Time.deltaTime);

			if( FirstUseTiling )
				_material.SetTextureScale( FirstTextureName, FirstTextureOffset + ( FirstPingPong ? new Vector2(Mathf.Sin(_shift1.x * 2.0f*Mathf.PI),Mathf.Sin(_shift1.y * 2.0f*Mathf.PI)) * FirstPingPongAmplitude : _shift1 ) );
			else _material.SetTextureOffset( FirstTextureName, FirstTextureOffset + ( FirstPingPong ? new Vector2(Mathf.Sin(_shift1.x * 2.0f*Mathf.PI),Mathf.Sin(_shift1.y * 2.0f*Mathf.PI)) * FirstPingPongAmplitude : _shift1 ) );
        }
        else return;

		if( _material.HasProperty( SecondTextureName) && _material.GetTexture( SecondTextureName) != null )
		{
			//sync offset

            _shift2 = CycleVector(_shift2 + SecondTextureShift * Time.deltaTime);

			if( SecondUseTiling )
                _material.SetTextureScale(SecondTextureName, SecondTextureOffset + (SecondPingPong ? new Vector2(Mathf.Sin(_shift2.x * 2.0f * Mathf.PI), Mathf.Sin(_shift2.y * 2.0f * Mathf.PI)) * SecondPingPongAmplitude : _shift2));
			else _material.SetTextureOffset( SecondTextureName, SecondTextureOffset + ( SecondPingPong ? new Vector2(Mathf.Sin(_shift2.x * 2.0f*Mathf.PI),Mathf.Sin(_shift2.y * 2.0f*Mathf.PI)) *  SecondPingPongAmplitude : _shift2) );
		}
		else return;
    }

    public void OnDisable()
    {
        ResetTextures();
    }

    public void OnApplicationQuit()
    {
        ResetTextures();
    }

    /// <summary>
    /// Writes the base value back to offset or scale, whichever the matching UseTiling flag
    /// selects. It uses the same early return after the first texture.
    /// </summary>
    private void ResetTextures()
    {
		if( _material == null )
			return;

		if( _material.HasProperty( FirstTextureName) && _material.GetTexture( FirstTextureName) != null )
		{
			if( FirstUseTiling )
				_material.SetTextureScale( FirstTextureName, FirstTextureOffset );
			else _material.SetTextureOffset( FirstTextureName, FirstTextureOffset );
        }
		else return;

		if( _material.HasProperty( SecondTextureName) && _material.GetTexture( SecondTextureName) != null )
		{
			if( SecondUseTiling )
				_material.SetTextureScale( SecondTextureName, SecondTextureOffset );
			else _material.SetTextureOffset( SecondTextureName, SecondTextureOffset );
		}
		else return;
    }

    /// <summary>
    /// Wraps each component by at most one unit: 1.3 becomes 0.3 and -0.2 becomes 0.8. Exactly 0 or
    /// 1 is kept as it is.
    /// </summary>
    private Vector2 CycleVector(Vector2 vector)
    {
	    if (vector.x > 1) vector.x--;
	    if (vector.x < 0) vector.x++;

	    if (vector.y > 1) vector.y--;
	    if (vector.y < 0) vector.y++;

	    return vector;
    }

    #endregion
}
