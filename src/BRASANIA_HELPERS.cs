using UnityEngine;

public class BRASANIA_HELPERS
{

    /// <summary>
    /// Virtual layout size that every scaled rect is designed against.
    /// </summary>
    public static float WIDTH = 512f;
    public static float HEIGHT = 384f;

    public static void SCALE (GUITexture _texture)
    {
        scale (_texture, new Rect (), null);
    }

    public static Rect SCALE (Rect _rect)
    {
        return scale (null, _rect, null);
    }

    public static float SCALE (float _float)
    {
        // The float is routed through the width, so no bar offset is added.
        return scale (null, new Rect (0f, 0f, _float, 0f), null).width;
    }

    public static void SCALE (GUIText _guitext)
    {
        scale (null, new Rect (), _guitext);
    }

    /// <summary>
    /// Scales uniformly to fit the screen and centres the result with bars on the other axis. With
    /// a 1024x600 screen, aspect 1.71 &gt; 1.33, so _scale = 600/384 = 1.5625 and offset.x = (1024 -
    /// 800)/2 = 112.
    /// </summary>
    private static Rect scale (GUITexture _texture, Rect _rect, GUIText _guitxt)
    {
        float _sw = Screen.width;
        float _sh = Screen.height;

        float _aspect = _sw / _sh;
        float _scale = 1f;

        Vector2 _offset = Vector2.zero;

        // A narrower screen fits by width and puts bars at top and bottom.
        if (_aspect < (WIDTH) / (HEIGHT)) {
            _scale = Screen.width / WIDTH;
            _offset.y += (Screen.height - HEIGHT * _scale) * 0.5f;
        } else {
            _scale = Screen.height / HEIGHT;
            _offset.x += (Screen.width - WIDTH * _scale) * 0.5f;
        }

        if (_texture) {

            float width = _texture.pixelInset.width * _scale;
            float height = _texture.pixelInset.height * _scale;

            float newX = _texture.pixelInset.x * _scale;
            float newY = _texture.pixelInset.y * _scale;

            _texture.pixelInset = new Rect (newX, newY, width, height);

        }

        if (_guitxt) {

            float newX = _guitxt.pixelOffset.x * _scale;
            float newY = _guitxt.pixelOffset.y * _scale;

            // Font size is truncated to a whole number.
            _guitxt.fontSize = (int)(_guitxt.fontSize * _scale);
            _guitxt.pixelOffset = new Vector2 (newX + _offset.x, newY + _offset.y);
        }



        return new Rect ((_rect.x) * _scale + _offset.x, (_rect.y) * _scale + _offset.y, (_rect.width) * _scale, (_rect.height) * _scale);
    }
}
