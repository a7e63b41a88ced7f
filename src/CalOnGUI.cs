/*
 * Maps positions and sizes from a 2048 by 1536 reference layout onto the real screen as Rects for
 * immediate-mode GUI. The scale factors are width / 2048 and height / 1536. The overloads differ
 * only in which factor each axis uses and whether the rect is centered on the point. Their bool
 * parameters only choose the overload and are never read. ExecuteInEditMode lets it run in the
 * editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CalOnGUI : MonoBehaviour {

    [HideInInspector]
    public Vector2 GlobalFactor;


    public Rect SetGUI (float _x, float _y, float _size)
    {
        Vector2 factor = SetFactor();
        // This is a centered square scaled entirely by the width factor. On a 1024-wide screen
        // (factor 0.5), x 1000, y 500 and size 200 give (450, 200, 100, 100).
        return new Rect(){x = _x * factor.x - _size*factor.x/2, y = _y * factor.x - _size * factor.x/2, width = _size*factor.x, height = _size*factor.x};
    }
    public Rect SetGUI(float _x, float _y, float _size, bool useY)
    {
        Vector2 factor = SetFactor();
        // The same centered square, scaled entirely by the height factor.
        return new Rect() { x = _x * factor.y - _size * factor.y / 2, y = _y * factor.y - _size * factor.y / 2, width = _size * factor.y, height = _size * factor.y };
    }
    public Rect SetGUI(float _x, float _y, float _sizeX, float _sizeY, bool nonCenter)
    {
        Vector2 factor = SetFactor();
        // Left edge at x, centered vertically. The y position uses the height factor, while y
        // offset and sizes use the width factor.
        return new Rect() { x = _x * factor.x, y = _y * factor.y - _sizeY * factor.x / 2, width = _sizeX * factor.x, height = _sizeY * factor.x };
    }

    public Rect SetGUI (float _x, float _y, float _sizeX, float _sizeY)
    {
        Vector2 factor = SetFactor();
        // Centered, with each position scaled by its own axis and both sizes scaled by width.
        return new Rect(){x = _x * factor.x - _sizeX * factor.x/2, y = _y * factor.y - _sizeY * factor.x/2, width = _sizeX*factor.x, height = _sizeY*factor.x};
    }
    public Rect SetGUI_Left(float _x, float _y, float _sizeX, float _sizeY)
    {
        Vector2 factor = SetFactor();
        return new Rect() { x = _x * factor.x, y = _y * factor.y - _sizeY * factor.x / 2, width = _sizeX * factor.x, height = _sizeY * factor.x };
    }
    public Rect SetGUI(float _x, float _y, float _sizeX, float _sizeY, bool nonCenter, bool extra)
    {
        Vector2 factor = SetFactor();
        // Centered on the x axis scale, but the sizes and the y offset use the height factor.
        return new Rect() { x = _x * factor.x - _sizeX * factor.x / 2, y = _y * factor.y - _sizeY * factor.y / 2, width = _sizeX * factor.y, height = _sizeY * factor.y };
    }
    public Rect SetGUI(float _x, float _y, float _sizeX, float _sizeY, bool nonCenter, bool extra, bool Center)
    {
        Vector2 factor = SetFactor();
        // Like the first overload, with separate width and height, all by the width factor.
        return new Rect() { x = _x * factor.x - _sizeX * factor.x / 2, y = _y * factor.x - _sizeY * factor.x / 2, width = _sizeX * factor.x, height = _sizeY * factor.x };
    }
    public Rect SetGUI (float _x, float _y, float _sizeX, float _sizeY, float _screenX, float _screenY)
    {
        // Factors come from the given screen size instead of Screen.
        Vector2 factor = SetFactor(_screenX,_screenY);
        return new Rect(){x = _x * factor.x- _sizeX*factor.x /2, y = _y * factor.y- _sizeY*factor.y /2, width = _sizeX*factor.x, height = _sizeY*factor.x};
    }
    public Rect SetGUI(float _x, float _y, float _sizeX, float _sizeY, float _screenX, float _screenY, bool nonCenter)
    {
        Vector2 factor = SetFactor(_screenX, _screenY);
        // The top-left corner is at the point, and everything uses the height factor.
        return new Rect() { x = _x * factor.y, y = _y * factor.y, width = _sizeX * factor.y, height = _sizeY * factor.y };
    }
    public Rect SetGUI(float _x, float _y, float _sizeX, float _sizeY, float _screenX, float _screenY, bool nonCenter, bool center)
    {
        Vector2 factor = SetFactor(_screenX, _screenY);
        return new Rect() { x = _x * factor.x, y = _y * factor.x - _sizeY * factor.x / 2, width = _sizeX * factor.x, height = _sizeY * factor.x };
    }
    Vector2 SetFactor(float _screenX, float _screenY)
    {
        Vector2 vector2_Factor = Vector2.zero;

        // A 1024 by 768 target gives (0.5, 0.5).
        vector2_Factor.x = _screenX / 2048;
        vector2_Factor.y = _screenY / 1536;

        return vector2_Factor;
    }
    Vector2 SetFactor()
    {
        Vector2 vector2_Factor = Vector2.zero;

        vector2_Factor.x = Screen.width / 2048f;
        vector2_Factor.y = Screen.height / 1536f;

        return vector2_Factor;
    }

    public Vector2 GetFactor()
    {
        // Same factors as SetFactor, also kept in GlobalFactor for callers to read.
        GlobalFactor.x = Screen.width / 2048f;
        GlobalFactor.y = Screen.height / 1536f;
        return GlobalFactor;
    }
}
