// Stand-in for NGUI's widgets, panel and root (library not available here): they keep the state the code sets; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { Left = 3, Center, Right }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public virtual Texture mainTexture { get { return null; } set { } }
}

public class UILabel : UIWidget
{
	public enum Crispness { Never, OnDesktop }

	public string text = "";
	public int fontSize = 16;
	public UIFont bitmapFont;
	public Vector2 effectDistance = Vector2.one;
	public Crispness keepCrispWhenShrunk = Crispness.OnDesktop;
}

public class UIBasicSprite : UIWidget
{
	[SerializeField] float m_FillAmount = 1f;
	public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture m_Texture;
	public override Texture mainTexture { get { return m_Texture; } set { m_Texture = value; } }
}

public class UIPanel : UIRect
{
	public int depth;
	[SerializeField] float m_Alpha = 1f;
	public override float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
}

// Scales the UI so that one unit of its children is one pixel of a screen manualHeight (0: the screen's) high, for a camera of size 1.
public class UIRoot : MonoBehaviour
{
	public int manualHeight;

	public void Awake() { Update(); }

	public void Update()
	{
		float h = manualHeight > 0 ? manualHeight : Screen.height;
		if (h > 0) transform.localScale = Vector3.one * (2f / h);
	}
}

public class UIAtlas : MonoBehaviour { }
public class UIFont : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
