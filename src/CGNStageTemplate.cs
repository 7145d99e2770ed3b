/*
 * Stage template identified by an indexed name. It is loaded and saved through the shared load and
 * save processors under a four-byte file header. Its serializer writes no fields, and Load
 * disposes the template and returns null when loading fails.
 */
using UnityEngine;
using TALDELOR;

public class CGNStageTemplate : System.IDisposable , ILHSSerializable
{
	CLHSIndexedString	_Name;
	
	public	CLHSIndexedString	m_Name	{ get{ return _Name; } }

	public CGNStageTemplate( CLHSIndexedString name ){
			_Name=name;
	}

	
	/// <summary>
	/// For example, "stage1" becomes "STAGE/stage1.stg".
	/// </summary>
	public string GetFullFileName( string name ) { return "STAGE/" + name+ ".stg"; }

	public bool _Serialize_DontCall_( CLHSSerializerBase ser )
	{
		return true;
	}
	static	byte[]	s_FileHeader = new byte[]{ (byte)'S', (byte)'T', (byte)'A', (byte)'G'	};

	public static CGNStageTemplate Load( CLHSIndexedString name )
	{
		CGNStageTemplate	stgtemplate = new CGNStageTemplate( name );
		if( !CLHSLoadProcessor.Load( s_FileHeader, name.GetString(), stgtemplate ) ){
			stgtemplate.Dispose(); stgtemplate=null;
		}
		return stgtemplate;
	}
	
	public	bool	Save()
	{
		// A null or empty name shows an error and aborts the save.
		if( CLHSIndexedString.IsNullOrEmpty(  _Name ) ){			CLHSErrorManager.ShowMessage( CLHSErrorManager.EType.MSG_ERROR, string.Format( "Name is null." ) );
			return false;
		}
		return CLHSSaveProcessor.Save( s_FileHeader, 1, _Name.GetString(), this );
	}
	
	public void Dispose(){
	}
}
