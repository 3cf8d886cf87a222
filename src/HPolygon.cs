using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A 2D polygon in screen pixels, used as a button's touch area.
/// </summary>
public class HPolygon
{
	List<Vector2> m_ltPoints = new List<Vector2>();

	public int size()
	{
		return m_ltPoints.Count;
	}

	public void clear()
	{
		m_ltPoints.Clear();
	}

	public void addPoint(float a_fX, float a_fY)
	{
		m_ltPoints.Add(new Vector2(a_fX, a_fY));
	}

	public Vector2 getPoint(int a_nIndex)
	{
		return m_ltPoints[a_nIndex];
	}

	/// <summary>
	/// Turns every point by a_fDegrees counter-clockwise around (center.x, center.y).
	/// </summary>
	public void Rotate(Vector3 a_vtCenter, float a_fDegrees)
	{
		double dRad = a_fDegrees * Math.PI / 180.0;
		float fCos = (float)Math.Cos(dRad);
		float fSin = (float)Math.Sin(dRad);

		for(int i = 0; i < m_ltPoints.Count; ++i)
		{
			float fX = m_ltPoints[i].x - a_vtCenter.x;
			float fY = m_ltPoints[i].y - a_vtCenter.y;
			m_ltPoints[i] = new Vector2(a_vtCenter.x + fX * fCos - fY * fSin, a_vtCenter.y + fX * fSin + fY * fCos);
		}
	}

	/// <summary>
	/// Even-odd test: a ray from the point crosses the edges an odd number of times when inside.
	/// Fewer than 3 points contain nothing.
	/// </summary>
	public bool IsContain(Vector2 a_vtPoint)
	{
		if(m_ltPoints.Count < 3)
			return false;

		bool bInside = false;
		for(int i = 0, j = m_ltPoints.Count - 1; i < m_ltPoints.Count; j = i++)
		{
			Vector2 vtI = m_ltPoints[i];
			Vector2 vtJ = m_ltPoints[j];
			if((vtI.y > a_vtPoint.y) != (vtJ.y > a_vtPoint.y) &&
				a_vtPoint.x < (vtJ.x - vtI.x) * (a_vtPoint.y - vtI.y) / (vtJ.y - vtI.y) + vtI.x)
			{
				bInside = !bInside;
			}
		}
		return bInside;
	}
}
