/*
 * Places flat shadows for characters and the ball by sliding a position along a fixed sun
 * direction until it reaches the ground, then lifting it to y = 0.01. Each class owns one mesh
 * that Dispose releases; the other methods assume the mesh still exists. Each constructor rewrites
 * the static sun direction of its class with the same normalized vector.
 */
using UnityEngine;
using TALDELOR;

public class CGNCharacterShadow : System.IDisposable
{
    /// <summary>
    /// Static, so it is shared by every character shadow; each constructor sets it again to the
    /// same value.
    /// </summary>
    private static Vector3  s_VirtualSunDirection;
    protected CLHS3DObject  m_ShadowMesh;

    public CGNCharacterShadow()
    {
        s_VirtualSunDirection = new Vector3(0.2f,0.7f,0.3f);
        s_VirtualSunDirection.Normalize();
        m_ShadowMesh = CLHSFrameworkBase.GetLastFramework().m_3DObjectManager.Create3DObject();
        m_ShadowMesh.SetTemplate(CLHS3DObjectTemplate.GetOrLoadObject("MESH/char_shadow"));
    }

    #region IDisposable
    public void Dispose()
    {
        if(m_ShadowMesh!=null) {
            m_ShadowMesh.Dispose();
        }
        m_ShadowMesh = null;
    }
    #endregion


    public void SetPosition(Vector3 pos)
    {
        Vector3     newpos;
        // Positions below -1 skip projection and take their height from CGNCharUI.s_MyCharPosition
        // plus 0.01.
        if(pos.y < -1f ) {
            newpos = pos;
            newpos.y = CGNCharUI.s_MyCharPosition.y+0.01f;
        }
        else {
            // Subtracting dir * y / dir.y cancels the height exactly: pos (0, 0.7, 0) with
            // direction ratios (0.2, 0.7, 0.3) lands at (-0.2, 0, -0.3), and y then becomes 0.01.
            newpos = pos-s_VirtualSunDirection*pos.y/s_VirtualSunDirection.y;
            newpos.y = 0.01f;
        }
        m_ShadowMesh.m_Resource.m_GameObject.transform.localPosition = newpos;
    }

    public void SetScale(float size)
    {
        // Character shadows are three times the given size, while ball shadows use the size
        // unchanged.
        m_ShadowMesh.m_Resource.m_GameObject.transform.localScale = Vector3.one*size*3f;
    }

    public void SetXRotation(float degree)
    {
        m_ShadowMesh.m_Resource.m_GameObject.transform.localRotation = Quaternion.Euler(degree,0,0);
    }

    public void Show()
    {
        m_ShadowMesh.m_Resource.m_GameObject.SetActive(true);
    }

    public void Hide()
    {
        m_ShadowMesh.m_Resource.m_GameObject.SetActive(false);
    }
}

public class CGNBallShadow : System.IDisposable
{
    private static Vector3  s_VirtualSunDirection;
    protected CLHSSpriteMesh m_ShadowMesh;

    public CGNBallShadow()
    {
        s_VirtualSunDirection = new Vector3(0.2f,0.7f,0.3f);
        s_VirtualSunDirection.Normalize();
        CLHSSpriteTexture tex = CLHSSpriteTexture.GetOrLoadTexture("MESH/char_shadow");
        m_ShadowMesh = new CLHSSpriteMesh();
        m_ShadowMesh.InitMesh(1,true);
        m_ShadowMesh.SetupMaterial(false,false);
        // The rotation is set once here; SetPosition and SetScale change only position and scale.
        m_ShadowMesh.m_Object.transform.localRotation = Quaternion.Euler(90,0,0);
        m_ShadowMesh.SetTexture(tex);
    }

    #region IDisposable
    public void Dispose()
    {
        if(m_ShadowMesh!=null) {
            m_ShadowMesh.Dispose();
        }
        m_ShadowMesh = null;
    }
    #endregion


    public void SetPosition(Vector3 pos)
    {
        Vector3     newpos;
        // Unlike the character shadow, a ball below -1 keeps its own y unchanged.
        if(pos.y < -1f ) {
            newpos = pos;
        }
        else {
            newpos = pos-s_VirtualSunDirection*pos.y/s_VirtualSunDirection.y;
            newpos.y = 0.01f;
        }
        m_ShadowMesh.m_Object.transform.localPosition = newpos;
    }

    public void SetScale(float size)
    {
        m_ShadowMesh.m_Object.transform.localScale = Vector3.one*size;
    }

    public void Show()
    {
        m_ShadowMesh.Show();
    }

    public void Hide()
    {
        m_ShadowMesh.Hide();
    }
}
