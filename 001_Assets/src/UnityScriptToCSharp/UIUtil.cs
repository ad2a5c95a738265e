/*
 * Draws immediate-mode GUI textures, frames, buttons and sprite-font numbers laid out in a fixed
 * 960x640 design space and scaled to the real screen. Static rates, computed once when the type
 * initializes, turn design coordinates into pixels. Positions scale per axis, while most sizes
 * scale by the vertical rate only, so art keeps its aspect ratio. Every drawing path ends in
 * _DrawTex, which converts a pixel source rect into texture coordinates. The number printers share
 * the lazily loaded imgNumbers atlas with the digit rect tables. All calls belong where Unity GUI
 * drawing is allowed, such as OnGUI.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class UIUtil 
{
	[NonSerialized]
	public static float SCR_CX = 960;		// 기준 스크린 크기
	[NonSerialized]
	public static float SCR_CY = 640;

	/// <summary>
	/// Static initializers run once, so later screen size changes are not picked up. On a 1920x1080
	/// screen this rate is 2 and SCR_Y_RATE is 1.6875.
	/// </summary>
	[NonSerialized]
	public static float SCR_X_RATE = UnityEngine.Screen.width / SCR_CX;		// 실제 스크린 비율
	[NonSerialized]
	public static float SCR_Y_RATE = UnityEngine.Screen.height / SCR_CY;	
	/// <summary>
	/// The design width that keeps the vertical rate on both axes: 1920 / 1.6875 gives about 1137.8
	/// on a 1920x1080 screen.
	/// </summary>
	[NonSerialized]
	public static float IPHONE_SCR_CX = (UnityEngine.Screen.width / SCR_Y_RATE);	// iPhone 화면 비율 유지시는 화폭
	/// <summary>
	/// For that screen, 1137.8 / 960 gives about 1.185.
	/// </summary>
	[NonSerialized]
	public static float SCR_CX_RATE = IPHONE_SCR_CX / SCR_CX;		// iPhone 비율로 유지시 확장/축소 비율

	/// <summary>
	/// Filled on first use by _PrintInteger and shared with PrintFloat.
	/// </summary>
	[NonSerialized]
	public static UnityEngine.Texture2D imgNumbers = null;

	/// <summary>
	/// Source rects in atlas pixels, measured from the top-left, indexed by digit value.
	/// _PrintInteger picks this table when the font type is 1.
	/// </summary>
	[NonSerialized]
	public static UnityEngine.Rect[] numRC_f1 = {
		new UnityEngine.Rect(3 , 5 , 56, 85), //0
		new UnityEngine.Rect(62, 5 , 36, 85), //1
		new UnityEngine.Rect(106 , 5 , 54, 85), //2
		new UnityEngine.Rect(165, 5 , 53, 85), //3
		new UnityEngine.Rect(221, 5 , 59, 85), //4
		new UnityEngine.Rect(3 , 100, 53, 85), //5
		new UnityEngine.Rect(58, 100, 57, 85), //6
		new UnityEngine.Rect(118, 100, 53, 85), //7
		new UnityEngine.Rect(172, 100, 55, 85), //8
		new UnityEngine.Rect(229, 100, 55, 85) //9
	};

	[NonSerialized]
	public static UnityEngine.Rect[] numRC_f2 = {
		new UnityEngine.Rect(7 , 206, 37, 60), //0
		new UnityEngine.Rect(46, 206, 28, 60), //1
		new UnityEngine.Rect(75 , 206, 36, 60), //2
		new UnityEngine.Rect(114, 206, 36, 60), //3
		new UnityEngine.Rect(152, 206, 39, 60), //4
		new UnityEngine.Rect(193, 206, 35, 60), //5
		new UnityEngine.Rect(231, 206, 38, 60), //6
		new UnityEngine.Rect(272, 206, 36, 60), //7
		new UnityEngine.Rect(310, 206, 37, 60), //8
		new UnityEngine.Rect(351, 206, 37, 60) //9
	};

	[NonSerialized]
	public static UnityEngine.Rect[] numRC_f3 = {
		new UnityEngine.Rect(7 , 270, 36, 54), //0
		new UnityEngine.Rect(46, 270, 28, 54), //1
		new UnityEngine.Rect(80 , 270, 37, 54), //2
		new UnityEngine.Rect(119, 270, 37, 54), //3
		new UnityEngine.Rect(156, 270, 39, 54), //4
		new UnityEngine.Rect(197, 270, 37, 54), //5
		new UnityEngine.Rect(236, 270, 37, 54), //6
		new UnityEngine.Rect(275, 270, 37, 54), //7
		new UnityEngine.Rect(313, 270, 37, 54), //8
		new UnityEngine.Rect(351, 270, 37, 54) //9
	};

	[NonSerialized]
	public static UnityEngine.Rect[] numRC_f4 = {
		new UnityEngine.Rect(298, 5 , 33, 54), //0
		new UnityEngine.Rect(333, 5, 24, 54), //1
		new UnityEngine.Rect(361 , 5, 33, 54), //2
		new UnityEngine.Rect(397, 5, 32, 54), //3
		new UnityEngine.Rect(432, 5, 35, 54), //4
		new UnityEngine.Rect(469, 5, 32, 54), //5 
		new UnityEngine.Rect(296, 62, 35, 54), //6
		new UnityEngine.Rect(333, 62, 33, 54), //7
		new UnityEngine.Rect(367 , 62, 34, 54), //8
		new UnityEngine.Rect(403, 62, 33, 54) //9
	};
	
	[NonSerialized]
	public static UnityEngine.Rect[] numRC_f5 = {
		new UnityEngine.Rect(292, 120, 24, 42), //0
		new UnityEngine.Rect(318, 120, 18, 42), //1
		new UnityEngine.Rect(339, 120, 26, 42), //2
		new UnityEngine.Rect(367, 120, 24, 42), //3
		new UnityEngine.Rect(393, 120, 26, 42), //4
		new UnityEngine.Rect(420, 120, 24, 42), //5 
		new UnityEngine.Rect(446, 120, 26, 42), //6
		new UnityEngine.Rect(473, 120, 26, 42), //7
		new UnityEngine.Rect(292, 164, 26, 42), //8
		new UnityEngine.Rect(319 , 164, 26, 42) //9
	};
	
	/// <summary>
	/// Indexed by font type minus one, so entry 0 belongs to font 1 and entry 4 to font 5.
	/// </summary>
	[NonSerialized]
	public static UnityEngine.Rect[] numRC_Dot = {
		new UnityEngine.Rect(346		, 162	, 	14,42),
		new UnityEngine.Rect(346		, 162	, 	14,42),
		new UnityEngine.Rect(346		, 162	, 	14,42),
		new UnityEngine.Rect(476		, 62	, 	28,54),
		new UnityEngine.Rect(346		, 164	, 	14,42)
	};
	
	public static float SafeXPos(float _startX , float _cx)
	{
		// Divides the offset by the aspect widening, so wider screens pull _cx closer to _startX.
		return _startX + _cx / SCR_CX_RATE;
	}
	
	/// <summary>
	/// Rect is a value type, so the caller's rect is left unchanged and a scaled copy is returned.
	/// </summary>
	public static UnityEngine.Rect ConvertAs4G(UnityEngine.Rect _rect)
	{
		UnityEngine.Rect rcDst = _rect;
		
		rcDst.x = rcDst.x*SCR_X_RATE;
		rcDst.y = rcDst.y*SCR_Y_RATE;
		rcDst.width = rcDst.width*SCR_X_RATE;
		rcDst.height = rcDst.height*SCR_Y_RATE;
		
		return rcDst;	
	}
	
	public static void DrawTexAs4G(float _x , float _y , UnityEngine.Texture2D _tex , UnityEngine.Rect _rcSrc)
	{
		UnityEngine.Rect rc = new UnityEngine.Rect();
		
		rc.x = (float)(_x * SCR_X_RATE);
		rc.y = (float)(_y * SCR_Y_RATE);
		// Width uses the vertical rate, like height, so the image keeps its source aspect ratio: a
		// 100x50 source on 1920x1080 draws at 168.75x84.375.
		rc.width = (float)(_rcSrc.width * SCR_Y_RATE);
		rc.height = (float)(_rcSrc.height * SCR_Y_RATE);
		
		_DrawTex(rc , _tex , _rcSrc);
	}
	
	public static void DrawTexAs4G(float _x , float _y , UnityEngine.Texture2D _tex)
	{
		UnityEngine.Rect rc = new UnityEngine.Rect(0, 0, (float)_tex.width, (float)_tex.height);
		
		UIUtil.DrawTexAs4G(_x , _y , _tex , rc);
	}
	
	/// <summary>
	/// Here the size is given in design units and stretched per axis, so the aspect ratio follows
	/// the target box, not the source.
	/// </summary>
	public static void DrawTexAs4G(float _x , float _y , float _cx , float _cy , UnityEngine.Texture2D _tex , UnityEngine.Rect _rcSrc)
	{
		UnityEngine.Rect rc = new UnityEngine.Rect();
		
		rc.x = ((float)(_x * SCR_X_RATE));
		rc.y = ((float)(_y * SCR_Y_RATE));
		rc.width = ((float)(_cx * SCR_X_RATE));
		rc.height = ((float)(_cy * SCR_Y_RATE));
		
		_DrawTex(rc , _tex , _rcSrc);
	}
	
	public static void DrawTexAs4G(float _x , float _y , float _cx , float _cy , UnityEngine.Texture2D _tex)
	{
		UnityEngine.Rect rc = new UnityEngine.Rect(0, 0, (float)_tex.width, (float)_tex.height);
		
		DrawTexAs4G(_x , _y , _cx , _cy , _tex , rc);
	}
	
	public static void DrawTexAs4G(float _x , float _y , string _tx)
	{
		// The texture is loaded from Resources under Textures/UI on every call.
		UnityEngine.Texture2D texDraw = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/" + _tx , typeof(UnityEngine.Texture2D));
		DrawTexAs4G(_x , _y , texDraw);
	}
	
	public static void DrawTexAs4G(float _x , float _y , float _cx , float _cy , string _tx)
	{
		UnityEngine.Texture2D texDraw = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/" + _tx , typeof(UnityEngine.Texture2D));
		DrawTexAs4G(_x , _y , _cx , _cy , texDraw);
	}
	
	public static void DrawBGTexAs4G(string _tx)
	{
		UnityEngine.Texture2D tx = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/" + _tx , typeof(UnityEngine.Texture2D));
		UnityEngine.Rect rcSrc = new UnityEngine.Rect(0, 0, (float)tx.width, (float)tx.height);
		// Stretches the whole texture over the full screen in pixels, without any design-space
		// conversion.
		UnityEngine.Rect rcDest = new UnityEngine.Rect(0, 0, (float)UnityEngine.Screen.width, (float)UnityEngine.Screen.height);
		
		_DrawTex(rcDest , tx , rcSrc);
	}
	
	public static void DrawTexAs4GAtCenterH(float _x , float _y , UnityEngine.Texture2D _tex , UnityEngine.Rect _rcSrc)
	{
		UnityEngine.Rect rc = new UnityEngine.Rect();
		// IPHONE_SCR_CX times SCR_Y_RATE equals Screen.width, so this is the screen's horizontal
		// center plus _x scaled by the vertical rate.
		rc.x = (float)((IPHONE_SCR_CX / 2 + _x)* SCR_Y_RATE);
		rc.y = (float)(_y * SCR_Y_RATE);
		rc.width = (float)(_rcSrc.width * SCR_Y_RATE);
		rc.height = (float)(_rcSrc.height * SCR_Y_RATE);
		
		_DrawTex(rc , _tex , _rcSrc);
	}
	
	/// <summary>
	/// Three-slice frame: the source is cut 40/20/40 across its width. The end caps scale by the
	/// height ratio, and the middle fills the rest. All widths use the horizontal rate.
	/// </summary>
	public static void DrawHorzScalableFrameAs4G(float _x , float _y , float _cx , float _cy , UnityEngine.Texture2D _tx , UnityEngine.Rect _rect)
	{
		// 가로로 늘어나는 프레임
		
		float dy = _cy / _rect.height;
		
		// With a 100x50 source and _cy 100, dy is 2, so each cap becomes 80 design units wide.
		UnityEngine.Rect rb1 = new UnityEngine.Rect(_rect.x					, _rect.y , _rect.width * 0.4f , _rect.height);
		UnityEngine.Rect rb2 = new UnityEngine.Rect(rb1.x + rb1.width , _rect.y , _rect.width * 0.2f , _rect.height);
		UnityEngine.Rect rb3 = new UnityEngine.Rect(rb2.x + rb2.width , _rect.y , _rect.width * 0.4f , _rect.height);
		
		UnityEngine.Rect rd1 = new UnityEngine.Rect(_x * SCR_X_RATE	, _y * SCR_Y_RATE , dy * rb1.width * SCR_X_RATE , _cy * SCR_Y_RATE);
		// With _cx 300 the middle is 300 - 160 = 140. The value is clamped at 0 when the caps
		// alone exceed _cx, so the caps may then overlap the requested width.
		UnityEngine.Rect rd2 = new UnityEngine.Rect(rd1.x + rd1.width , rd1.y , Mathf.Max(0 , _cx - 2 * dy * rb1.width) * SCR_X_RATE , rd1.height);
		UnityEngine.Rect rd3 = new UnityEngine.Rect(rd2.x + rd2.width , rd2.y , dy * rb3.width * SCR_X_RATE , rd2.height);
		
		_DrawTex(rd1 , _tx , rb1);
		_DrawTex(rd2 , _tx , rb2);
		_DrawTex(rd3 , _tx , rb3);
	}
	
	public static void DrawHorzFrameAs4G(float _x , float _y , float _cx , float _cy , UnityEngine.Texture2D _tx , UnityEngine.Rect _rect)
	{
		// 가로로 늘어나는 프레임
		
		float dy = _cy / _rect.height;
		
		UnityEngine.Rect rb1 = new UnityEngine.Rect(_rect.x					, _rect.y , _rect.width * 0.4f , _rect.height);
		UnityEngine.Rect rb2 = new UnityEngine.Rect(rb1.x + rb1.width , _rect.y , _rect.width * 0.2f , _rect.height);
		UnityEngine.Rect rb3 = new UnityEngine.Rect(rb2.x + rb2.width , _rect.y , _rect.width * 0.4f , _rect.height);
		
		// Same slicing as DrawHorzScalableFrameAs4G, but cap and middle widths use the vertical
		// rate, so the caps keep their aspect ratio on wide screens. The x position still uses the
		// horizontal rate.
		UnityEngine.Rect rd1 = new UnityEngine.Rect(_x * SCR_X_RATE	, _y * SCR_Y_RATE , dy * rb1.width * SCR_Y_RATE , _cy * SCR_Y_RATE);
		UnityEngine.Rect rd2 = new UnityEngine.Rect(rd1.x + rd1.width , rd1.y , Mathf.Max(0 , _cx - 2 * dy * rb1.width) * SCR_Y_RATE , rd1.height);
		UnityEngine.Rect rd3 = new UnityEngine.Rect(rd2.x + rd2.width , rd2.y , dy * rb3.width * SCR_Y_RATE , rd2.height);
		
		_DrawTex(rd1 , _tx , rb1);
		_DrawTex(rd2 , _tx , rb2);
		_DrawTex(rd3 , _tx , rb3);
	}

	public static void DrawVertFrameAs4G(float _x , float _y , float _cx , float _cy , UnityEngine.Texture2D _tx , UnityEngine.Rect _rect)
	{
		// 세로로 늘어나는 프레임

		float dx = _cx / _rect.width;
		
		UnityEngine.Rect rb1 = new UnityEngine.Rect(_rect.x , _rect.y							, _rect.width , _rect.height * 0.4f);
		UnityEngine.Rect rb2 = new UnityEngine.Rect(_rect.x , rb1.y + rb1.height	, _rect.width , _rect.height * 0.2f);
		UnityEngine.Rect rb3 = new UnityEngine.Rect(_rect.x , rb2.y + rb2.height	, _rect.width , _rect.height * 0.4f);
		
		// These rects stay in design units. The six-argument DrawTexAs4G scales them per axis when
		// drawing.
		UnityEngine.Rect rd1 = new UnityEngine.Rect(_x , _y										, _cx , dx * rb1.height);
		// The middle takes whatever height the two caps leave, clamped at 0.
		UnityEngine.Rect rd2 = new UnityEngine.Rect(_x , rd1.y + rd1.height		, _cx , Mathf.Max(0 , _cy - 2 * rd1.height));
		UnityEngine.Rect rd3 = new UnityEngine.Rect(_x , rd2.y + rd2.height		, _cx , dx * rb3.height); 

		DrawTexAs4G(rd1.x , rd1.y , rd1.width , rd1.height , _tx , rb1);
		DrawTexAs4G(rd2.x , rd2.y , rd2.width , rd2.height , _tx , rb2);
		DrawTexAs4G(rd3.x , rd3.y , rd3.width , rd3.height , _tx , rb3);
	}

	public static bool ButtonAs4G(float _x , float _y , string _tex_nor , string _tex_down , bool _can_input)
	{
		return ButtonAs4G(_x , _y , _tex_nor , _tex_down , _can_input , false);
	}

	public static bool ButtonAs4G(float _x , float _y , string _tex_nor , string _tex_down , bool _can_input , bool _gray)
	{
		// A disabled button still draws its normal texture, but it never registers clicks and
		// always returns false.
		if(_can_input)
		{
			return ButtonAs4G(_x , _y , _tex_nor , _tex_down);
		}
		else
		{
			if(_gray)
			{
				// Darkens the image to 40 percent. The color is then reset to opaque white rather
				// than to its previous value.
				UnityEngine.GUI.color = new UnityEngine.Color(0.4f,0.4f,0.4f,1f);
				DrawTexAs4G(_x , _y , _tex_nor);	
				UnityEngine.GUI.color= new UnityEngine.Color(1,1,1,1);
			}
			else
				DrawTexAs4G(_x , _y , _tex_nor);
			
			return false;			
		}
	}

	public static bool ButtonAs4G(float _x , float _y , string _tex_nor , string _tex_down )
	{
		UnityEngine.Texture2D tex_nor = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/" + _tex_nor , typeof(UnityEngine.Texture2D));
		UnityEngine.Texture2D tex_down = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/" + _tex_down , typeof(UnityEngine.Texture2D));
			
		UnityEngine.Rect rcCollid = new UnityEngine.Rect();
		rcCollid.x = _x * SCR_X_RATE;
		rcCollid.y = _y * SCR_Y_RATE;
		// The hit area takes its size from the normal texture, scaled by the vertical rate, so the
		// down texture should match that size.
		rcCollid.width = tex_nor.width * SCR_Y_RATE;
		rcCollid.height = tex_nor.height * SCR_Y_RATE;

		UnityEngine.GUIStyle style = new UnityEngine.GUIStyle();
		style.normal.background = tex_nor;
		style.active.background = tex_down;
		
		// Returns true only on the GUI event where a click completes.
		return UnityEngine.GUI.Button(rcCollid , string.Empty , style);
				
	}


	public static bool ToggleButtonAs4G(float _x , float _y , string _tex_nor , string _tex_down )
	{
		UnityEngine.Texture2D tex_nor = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/" + _tex_nor , typeof(UnityEngine.Texture2D));
		UnityEngine.Texture2D tex_down = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/" + _tex_down , typeof(UnityEngine.Texture2D));
			
		UnityEngine.Rect rcCollid = new UnityEngine.Rect();
		rcCollid.x = _x * SCR_X_RATE;
		rcCollid.y = _y * SCR_Y_RATE;
		rcCollid.width = tex_nor.width * SCR_Y_RATE;
		rcCollid.height = tex_nor.height * SCR_Y_RATE;

		UnityEngine.GUIStyle style = new UnityEngine.GUIStyle();
		style.normal.background = tex_nor;
		style.active.background = tex_down;
		
		// RepeatButton returns true on every GUI pass while the button is held, not once per
		// click.
		return UnityEngine.GUI.RepeatButton(rcCollid , string.Empty , style);
				
	}


	public static bool EmptyButtonAs4G(float _x , float _y , float _cx, float _cy )
	{
		UnityEngine.Rect rcCollid = new UnityEngine.Rect();
		rcCollid.x = _x *SCR_X_RATE;
		rcCollid.y = _y * SCR_Y_RATE;
		rcCollid.width = (float)(_cx * SCR_Y_RATE);
		rcCollid.height = (float)(_cy * SCR_Y_RATE);

		UnityEngine.GUIStyle style = new UnityEngine.GUIStyle();
		// Null backgrounds leave an invisible clickable area of _cx by _cy design units.
		style.normal.background = null;
		style.active.background = null;
		
		return UnityEngine.GUI.Button(rcCollid , string.Empty , style);
	}	
	
	// x , y 위치에 숫자를 찍고, 숫자가 끝난 위치를 반환 한다.
	public static int PrintInteger(int _x , int _y , int _num , int _fontTypes = 2 , int _need_digit = 0)
	{
		// The x is converted to pixels before the call, but _y is passed in design units and
		// scaled inside. The returned end position adds the glyphs' unscaled atlas widths to _x.
		return (int)(_x + _PrintInteger( (int)(_x * SCR_X_RATE) , _y , _num , _fontTypes , _need_digit));
	}
	
	// x , y 위치에 숫자를 찍고, 숫자가 끝난 위치를 반환 한다.
	public static int PrintFloat(int _x , int _y , float _num , int _fontTypes , int  _need_float_digit)
	{
		int iNum = Mathf.FloorToInt(_num);
		
		// A precision of 0 means two fractional digits.
		_need_float_digit = _need_float_digit != 0 ? _need_float_digit : 2;
		int iFloat = (int)(Mathf.RoundToInt((_num - iNum) * Mathf.Pow(10 , _need_float_digit) ));
		// Rounding can carry into the integer part: 3.999 with 2 digits gives 100, which becomes 4
		// and 0.
		if(iFloat >= Mathf.Pow(10 , _need_float_digit))
		{
			iNum += 1;
			iFloat = 0;
		}
		
		// A negative precision passes through as a negative need-digit, which makes every part
		// measure only and draw nothing.
		int floatStart = (int)_PrintInteger( (int)(_x * SCR_X_RATE) , _y , iNum , _fontTypes , _need_float_digit >= 0 ? 0 : _need_float_digit);
		
		UnityEngine.Rect rcDot = numRC_Dot[_fontTypes - 1];
		UnityEngine.Rect dstDot = new UnityEngine.Rect();
		
		// floatStart is in atlas pixels, so it is scaled by the vertical rate to match the width
		// the digits were drawn at.
		dstDot.x = (float)(_x * SCR_X_RATE) + floatStart * SCR_Y_RATE;
		dstDot.y = (float)(_y * SCR_Y_RATE);
		dstDot.width = rcDot.width * SCR_Y_RATE;
		dstDot.height = rcDot.height * SCR_Y_RATE;
		
		if(_need_float_digit >= 0)
			_DrawTex(dstDot,imgNumbers,rcDot);
		
		floatStart += (int)(rcDot.width);
		
		// The precision doubles as the minimum digit count, which keeps leading zeros: 3.05 with 2
		// digits prints 05, not 5.
		floatStart += (int)_PrintInteger((int)(dstDot.x + dstDot.width) , _y , iFloat , _fontTypes , _need_float_digit); 
		
		return (int)(_x + floatStart); 
	}
	
	// x , y 위치에 숫자를 찍고, 숫자가 끝난 위치를 반환 한다.
	private static float _PrintInteger(int _x , int _y , int _num , int _fontTypes , int _need_digit)
	{
		if(imgNumbers == null)
			imgNumbers = (UnityEngine.Texture2D)UnityEngine.Resources.Load("Textures/UI/isNumbers" , typeof(UnityEngine.Texture2D));
		
		int digit = 1;
		
		// Zero and negative numbers count as one digit. For 345, Log10 gives 2.54, so there are 3
		// digits.
		if(_num > 0)
			digit = (int)(Mathf.Log10(_num) + 1);
		
		// Pads with leading zeros: 7 with a need of 3 prints 007.
		int  digit2 = Mathf.Max(digit , _need_digit);
		
		UnityEngine.Rect dstNum = new UnityEngine.Rect();
		
		dstNum.x = (float)_x;
		float width = 0;
		dstNum.y = _y * SCR_Y_RATE;
		
		for(int i=0;i<digit2;i++)
		{
			// Takes the digit at position i from the left: for 345 with i = 1, 345 / 10 gives 34,
			// and % 10 leaves 4.
			int forwardNum = (int)(_num  / Mathf.Pow(10 , digit2 - i - 1));
			
			forwardNum %= 10;
			
			UnityEngine.Rect rc = new UnityEngine.Rect();
			
			// Any font type outside 1 to 5 leaves rc empty, so nothing visible is drawn and the
			// width stays 0.
			switch(_fontTypes)
			{
			case 1:
				rc = numRC_f1[forwardNum];
				break;
				
			case 2:
				rc = numRC_f2[forwardNum];
				break;
				
			case 3: 
				rc = numRC_f3[forwardNum];
				break;			

			case 4: 
				rc = numRC_f4[forwardNum];
				break;
				
			case 5: 
				rc = numRC_f5[forwardNum];
				break;
			}
			
			dstNum.width = rc.width * SCR_Y_RATE;
			dstNum.height = rc.height * SCR_Y_RATE;
			
			width += rc.width;
			
			// A negative _need_digit still advances and measures, but skips drawing, which lets
			// callers get the width alone.
			if(_need_digit >= 0)
				_DrawTex(dstNum , imgNumbers , rc);
			
			dstNum.x = dstNum.x + dstNum.width;
		}
		
		// The total is in unscaled atlas pixels, while dstNum.x advanced in screen pixels.
		return width;
	}
	
	private static void _DrawTex(UnityEngine.Rect _rcDst , UnityEngine.Texture2D _tex , UnityEngine.Rect _rcSrc)
	{
		UnityEngine.Rect rcSrc = new UnityEngine.Rect();
		
		rcSrc.width 	= _rcSrc.width / _tex.width ;
		rcSrc.height 	= _rcSrc.height / _tex.height;
		rcSrc.x 	= _rcSrc.x  / _tex.width;
		// Source rects count y from the top, but texture coordinates count from the bottom. For a
		// 512-high texture, y 5 and height 85 give a v of about 0.824 and a height of about 0.166.
		rcSrc.y 	= 1 - rcSrc.height - _rcSrc.y / _tex.height;
		
		UnityEngine.GUI.DrawTextureWithTexCoords(_rcDst , _tex , rcSrc);
	}
}
