/*
 * Debug aids: a manager that keeps named text messages and shows them in one text area, and a
 * renderer that draws lines, rectangles, marks and circles with immediate-mode GL. Messages are
 * replaced or removed by their CLHSIndexedString name and drawn in insertion order, and only while
 * m_Enabled is set. Each CLHSDebugRender draw method first makes sure its lazily built material
 * exists, activates its pass and sets the color. It then emits vertices between GL.Begin and
 * GL.End.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TALDELOR
{
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
	public class CLHSDebugMessage
	{
		public CLHSIndexedString m_Name;
		public string m_Message;
	}
	
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
	public class CLHSDebugMessageManager
	{
		/// <summary>
		/// Kept in insertion order; an updated message keeps its slot, and names themselves are
		/// never displayed.
		/// </summary>
		private List<CLHSDebugMessage> m_Messages = new List<CLHSDebugMessage>();
		public bool m_Enabled;
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public void SetMessage(CLHSIndexedString name, string str)
		{
			// Linear search by name with ==; the first match is overwritten, otherwise a new entry
			// goes at the end.
			for (int i = 0; i < m_Messages.Count; ++i)
			{
				if (m_Messages[i].m_Name == name)
				{
					m_Messages[i].m_Message = str;
					return ;
				}
			}
			
			CLHSDebugMessage newmsg = new CLHSDebugMessage();
			newmsg.m_Name = name;
			newmsg.m_Message = str;
			m_Messages.Add(newmsg);
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public void DelMessage(CLHSIndexedString name)
		{
			// Removes only the first entry with that name; an unknown name does nothing.
			for (int i = 0; i < m_Messages.Count; ++i)
			{
				if (m_Messages[i].m_Name == name)
				{
					m_Messages.RemoveAt(i);
					return ;
				}
			}
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public void Clear()
		{
			m_Messages.Clear();
		}
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public Rect m_Rect;
		/// <summary>
		/// When null, DrawGUI falls back to the default skin's text area style.
		/// </summary>
		public GUIStyle m_Style;
		
		///////////////////////////////////////////////////////////////////////////////
		///////////////////////////////////////////////////////////////////////////////
		public void DrawGUI()
		{
			// GUI.TextArea is an IMGUI call, so DrawGUI belongs inside an OnGUI pass.
			if (!m_Enabled) return ;
			
			string str = string.Empty;
			for (int i = 0; i < m_Messages.Count; ++i)
			{
				// Each message becomes its own bracketed line: messages "a" and "b" give
				// "[[a]]\r\n[[b]]\r\n", and an empty list draws an empty box.
				str += string.Format("[[{0}]]\r\n", m_Messages[i].m_Message);
			}
			
			if (m_Style != null)
			{
				GUI.TextArea(m_Rect, str, m_Style);
			}
			else
			{
				GUI.TextArea(m_Rect, str);
			}
		}
	}
	
	///////////////////////////////////////////////////////////////////////////////
	///////////////////////////////////////////////////////////////////////////////
	public class CLHSDebugRender
	{
		private Material m_DebugMaterial;
		/// <summary>
		/// Built on first use and reused afterwards; the blended pass without depth writes or
		/// culling lets colored geometry draw over the scene using vertex alpha.
		/// </summary>
		private void CheckDebugMaterial()
		{
			if (m_DebugMaterial == null)
			{
				m_DebugMaterial = new Material(
					"Shader \"Lines/Colored Blended\" {" +
						"SubShader { Pass {" + 
						"     Blend SrcAlpha OneMinusSrcAlpha" + 
						"     ZWrite Off Cull Off Fog { Mode Off }" +
						"     BindChannels {" +
						"      Bind \"vertex\", vertex Bind \"color\", color }} } }");
				// HideAndDontSave keeps the material and its shader out of the hierarchy and out
				// of saved scenes.
				m_DebugMaterial.hideFlags = HideFlags.HideAndDontSave;
				m_DebugMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
			}
		}
		public void DebugDrawRect(ref Rect rect, float z, Color color, bool fill)
		{
			CheckDebugMaterial();
			// SetPass must come before GL.Begin so the vertices use this material; callers need a
			// point where GL drawing is valid, such as OnPostRender.
			m_DebugMaterial.SetPass(0);
			GL.Color(color);
			if (fill)
			{
				GL.Begin(GL.QUADS);
				GL.Vertex3(rect.x, rect.y, z);
				GL.Vertex3(rect.x, rect.y + rect.height, z);
				GL.Vertex3(rect.x + rect.width, rect.y + rect.height, z);
				GL.Vertex3(rect.x + rect.width, rect.y, z);
			}
			else
			{
				// GL.LINES takes vertices in pairs, so each corner is emitted twice to close the
				// four edges.
				GL.Begin(GL.LINES);
				GL.Vertex3(rect.x, rect.y, z);
				GL.Vertex3(rect.x, rect.y + rect.height, z);
				GL.Vertex3(rect.x, rect.y + rect.height, z);
				GL.Vertex3(rect.x + rect.width, rect.y + rect.height, z);
				GL.Vertex3(rect.x + rect.width, rect.y + rect.height, z);
				GL.Vertex3(rect.x + rect.width, rect.y, z);
				GL.Vertex3(rect.x + rect.width, rect.y, z);
				GL.Vertex3(rect.x, rect.y, z);
			}
			GL.End();
		}
		
		/// <summary>
		/// The outline joins the corners in the given order and closes from pos4 back to pos1;
		/// filling uses the same order for the quad.
		/// </summary>
		public void DebugDrawRect(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4, Color color, bool fill)
		{
			CheckDebugMaterial();
			m_DebugMaterial.SetPass(0);
			GL.Color(color);
			if (fill)
			{
				GL.Begin(GL.QUADS);
				GL.Vertex3(pos1.x, pos1.y, pos1.z);
				GL.Vertex3(pos2.x, pos2.y, pos2.z);
				GL.Vertex3(pos3.x, pos3.y, pos3.z);
				GL.Vertex3(pos4.x, pos4.y, pos4.z);
			}
			else
			{
				GL.Begin(GL.LINES);
				GL.Vertex3(pos1.x, pos1.y, pos1.z);
				GL.Vertex3(pos2.x, pos2.y, pos2.z);
				GL.Vertex3(pos2.x, pos2.y, pos2.z);
				GL.Vertex3(pos3.x, pos3.y, pos3.z);
				GL.Vertex3(pos3.x, pos3.y, pos3.z);
				GL.Vertex3(pos4.x, pos4.y, pos4.z);
				GL.Vertex3(pos4.x, pos4.y, pos4.z);
				GL.Vertex3(pos1.x, pos1.y, pos1.z);
			}
			GL.End();
		}
		
		/// <summary>
		/// Draws an X whose full width is size: for size 2 at the origin, the diagonals run (-1,-1)
		/// to (1,1) and (1,-1) to (-1,1), at position.z.
		/// </summary>
		public void DebugDrawMark(Vector3 position, Color color, float size)
		{
			CheckDebugMaterial();
			m_DebugMaterial.SetPass(0);
			GL.Color(color);
			GL.Begin(GL.LINES);
			GL.Vertex3(position.x - size / 2, position.y - size / 2, position.z);
			GL.Vertex3(position.x + size / 2, position.y + size / 2, position.z);
			GL.Vertex3(position.x + size / 2, position.y - size / 2, position.z);
			GL.Vertex3(position.x - size / 2, position.y + size / 2, position.z);
			GL.End();
		}
		
		/// <summary>
		/// Axis-aligned counterpart of DebugDrawMark, giving a plus sign size wide and size tall.
		/// </summary>
		public void DebugDrawCross(Vector3 position, Color color, float size)
		{
			CheckDebugMaterial();
			m_DebugMaterial.SetPass(0);
			GL.Color(color);
			GL.Begin(GL.LINES);
			GL.Vertex3(position.x - size / 2, position.y, position.z);
			GL.Vertex3(position.x + size / 2, position.y, position.z);
			GL.Vertex3(position.x, position.y - size / 2, position.z);
			GL.Vertex3(position.x, position.y + size / 2, position.z);
			GL.End();
		}
		
		public void DebugDrawLine(Vector3 pos1, Vector3 pos2, Color color)
		{
			CheckDebugMaterial();
			m_DebugMaterial.SetPass(0);
			GL.Color(color);
			GL.Begin(GL.LINES);
			GL.Vertex3(pos1.x, pos1.y, pos1.z);
			GL.Vertex3(pos2.x, pos2.y, pos2.z);
			GL.End();
		}
		
		public void DebugDrawCircle(Vector3 pos, float rad, Color color, int numSegments, bool fill)
		{
			// Fewer than three points cannot enclose a shape, so nothing is drawn.
			if (numSegments < 3) return ;
			Vector3[] positions = new Vector3[numSegments];
			for (int i = 0; i < numSegments; ++i)
			{
				// Points are spaced evenly in the XY plane at pos.z; with numSegments 4 and rad 1
				// they are (1,0), (0,1), (-1,0), (0,-1), offset by pos.
				float ang = Mathf.PI * 2.0f / (float)numSegments * i;
				positions[i] = Vector3.zero;
				positions[i].Set((float)Math.Cos(ang) * rad, (float)Math.Sin(ang) * rad, 0);
				positions[i] += pos;
			}
			
			CheckDebugMaterial();
			m_DebugMaterial.SetPass(0);
			GL.Color(color);
			if (fill)
			{
				GL.Begin(GL.TRIANGLES);
				for (int i = 0; i < numSegments; ++i)
				{
					Vector3 spos = positions[i];
					// The last segment wraps back to positions[0] to close the ring; filling draws
					// one triangle per segment from that edge to the center.
					Vector3 epos = (i != numSegments - 1) ? positions[i + 1] : positions[0];
					GL.Vertex3(spos.x, spos.y, spos.z);
					GL.Vertex3(epos.x, epos.y, epos.z);
					GL.Vertex3(pos.x, pos.y, pos.z);
				}
			}
			else
			{
				GL.Begin(GL.LINES);
				for (int i = 0; i < numSegments; ++i)
				{
					Vector3 spos = positions[i];
					Vector3 epos = (i != numSegments - 1) ? positions[i + 1] : positions[0];
					GL.Vertex3(spos.x, spos.y, spos.z);
					GL.Vertex3(epos.x, epos.y, epos.z);
				}
			}
			GL.End();
		}


	}
}
