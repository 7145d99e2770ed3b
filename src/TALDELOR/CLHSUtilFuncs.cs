/*
 * Static Unity helpers for scenes, time and data files. They convert normalized screen coordinates
 * to pixels and build legacy GUITexture and GUIText objects from Resources. They also handle
 * rectangle and box geometry, camera aiming, compact date encoding, relative-time labels, Unix
 * timestamps, URL query parsing and loading game-data files. The class keeps no state of its own.
 * It reads Screen, CLHSCommonDatum.s_ScreenRatio, CLHSTime and the game-data settings on
 * CLHSSerializerBase. The file helpers wait for a WWW download on the calling thread and report
 * failures through CLHSErrorManager; they return false and do not throw.
 */
using UnityEngine;

namespace TALDELOR
{
	public class CLHSUtilFuncs
	{
	    public CLHSUtilFuncs()
	    {
	    }

	    /// <summary>
	    /// Scales a 0..1 fraction to pixels: 0.5 on a 1280-pixel-wide screen gives 640.
	    /// </summary>
	    public static float GetPixelXPos(float x)
	    {
	        return x * Screen.width;
	    }
	    
	    public static float GetPixelYPos(float y)
	    {
	        return y * Screen.height;
	    }
	    
	    public static float GetPixelWidth(float x)
	    {
	        return x * Screen.width;
	    }
	    
	    /// <summary>
	    /// Unlike GetPixelYPos, this also multiplies by CLHSCommonDatum.s_ScreenRatio.
	    /// </summary>
	    public static float GetPixelHeight(float y)
	    {
	        return y * CLHSCommonDatum.s_ScreenRatio * Screen.height;
	    }

        /// <summary>
        /// Reuses the GameObject passed in, or creates one named after the resource. Any existing
        /// GUITexture is kept, and the texture is loaded by the same name, so a missing resource
        /// throws through LoadResource. The zero pixelInset leaves the size to localScale alone.
        /// </summary>
        public static void CreateGUITexture(ref GameObject gobject, string name, float x, float y, float z, float sx, float sy, float alpha)
	    {
	        if (gobject == null)
	        {
	            gobject = new GameObject(name);
	        }
	        gobject.transform.localPosition = new Vector3(x, y, z);
	        gobject.transform.localScale = new Vector3(sx, sy, 0.0f);

	        if (gobject.guiTexture == null)
	        {
	            gobject.AddComponent(typeof(GUITexture));
	        }
	        gobject.guiTexture.texture = LoadResource<Texture2D>(name);
	        // mipMapBias is set on the loaded texture asset, so every object sharing that texture
	        // is affected.
	        gobject.guiTexture.texture.mipMapBias = -1.0f;
	        gobject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
	        gobject.guiTexture.pixelInset = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
	    }
	    
	    /// <summary>
	    /// Scale is zero, so the pixelInset alone sets the rectangle: native texture size centred
	    /// on (x, y). Example: x = 0.5 on 1280 pixels with a 200-pixel texture gives an inset x of
	    /// 640 - 100 = 540; width/2 is integer division, so a 201-pixel width also subtracts 100.
	    /// </summary>
	    public static void CreateGUITextureWithTextureSize(ref GameObject gobject, string name, float x, float y, float z, float alpha)
	    {
	        if (gobject == null)
	        {
	            gobject = new GameObject(name);
	        }
	        gobject.transform.localPosition = new Vector3(0.0f, 0.0f, z);
	        gobject.transform.localScale = Vector3.zero;
	        if (gobject.guiTexture == null)
	        {
	            gobject.AddComponent(typeof(GUITexture));
	        }
	        gobject.guiTexture.texture = LoadResource<Texture2D>(name);
	        gobject.guiTexture.texture.mipMapBias = -1.0f;
	        gobject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
	        gobject.guiTexture.pixelInset = new Rect(CLHSUtilFuncs.GetPixelXPos(x) - gobject.guiTexture.texture.width/2, CLHSUtilFuncs.GetPixelYPos(y) - gobject.guiTexture.texture.height/2, 
	                                                 (float)gobject.guiTexture.texture.width, (float)gobject.guiTexture.texture.height); 
	    }
	    
	    /// <summary>
	    /// Same setup, but the caller gives the pixel rectangle directly.
	    /// </summary>
	    public static void CreateGUITexture(ref GameObject gobject, string name, Rect pixelInSet, float z, float alpha)
	    {
	        if (gobject == null)
	        {
	            gobject = new GameObject(name);
	        }
	        gobject.transform.localPosition = new Vector3(0.0f, 0.0f, z);
	        gobject.transform.localScale = Vector3.zero;
	        if (gobject.guiTexture == null)
	        {
	            gobject.AddComponent(typeof(GUITexture));
	        }
	        gobject.guiTexture.texture = LoadResource<Texture2D>(name);
	        gobject.guiTexture.texture.mipMapBias = -1.0f;
	        gobject.guiTexture.color = new Color(0.5f, 0.5f, 0.5f, alpha);
	        gobject.guiTexture.pixelInset = pixelInSet;
	    }

        /// <summary>
        /// The pixel offset is floored to whole pixels. fontSize 0 leaves the size to the font, and
        /// the font's texture is copied into the text material only when a font is given.
        /// </summary>
        public static void CreateGUIText(ref GameObject gobject, string name, float x, float y, float z, TextAnchor anchor, Color color, Font font)
        {
            if (gobject == null)
            {
                gobject = new GameObject(name);
            }
            gobject.transform.localPosition = new Vector3(0.0f, 0.0f, z);
            gobject.transform.localScale = Vector3.zero;

            if (gobject.guiText == null)
            {
                gobject.AddComponent(typeof(GUIText));
            }
            gobject.guiText.pixelOffset = new Vector2(Mathf.Floor(CLHSUtilFuncs.GetPixelXPos(x)), Mathf.Floor(CLHSUtilFuncs.GetPixelYPos(y)));
            gobject.guiText.anchor = anchor;
            gobject.guiText.material.color = color;
            gobject.guiText.font = font;
            if (font != null)
            {
                gobject.guiText.material.mainTexture = font.material.mainTexture;
            }
            gobject.guiText.fontSize = 0;
        }
	    
	    /// <summary>
	    /// Snaps normalized x and y to the pixel grid: x = 0.3337 on 1280 pixels gives floor(427.1)
	    /// / 1280 = 427 / 1280.
	    /// </summary>
	    public static void AdjustPositionToPixel(ref Vector3 pos)
	    {
	        pos.Set(Mathf.Floor(pos.x * Screen.width) / Screen.width, Mathf.Floor(pos.y * Screen.height) / Screen.height, pos.z);
	    }

        /// <summary>
        /// ReferenceEquals checks the real C# reference and skips UnityEngine.Object's overloaded
        /// null test; the caller's variable is always cleared.
        /// </summary>
        public static void DestroyGameObject(ref GameObject obj)
	    {
	        if (!ReferenceEquals(obj, null))
	        {
	            Object.Destroy(obj);
	        }
	        obj = null;
	    }
	    
	    /// <summary>
	    /// Only clears the caller's reference; no Destroy call is made on the texture.
	    /// </summary>
	    public static void DestroyTexture(ref Texture2D texture)
	    {
	        texture = null;
	    }
        
	    /// <summary>
	    /// alpha outside 0..1 extrapolates: a = 0, b = 10, alpha = 1.5 gives 15.
	    /// </summary>
	    public static Vector2 LerpWithoutClamp(Vector2 a, Vector2 b, float alpha)
	    {
	        return new Vector2(a.x * (1.0f - alpha) + b.x * alpha, a.y * (1.0f - alpha) + b.y * alpha);
	    }

        public static Vector3 LerpWithoutClamp(Vector3 a, Vector3 b, float alpha)
        {
            return new Vector3(a.x * (1.0f - alpha) + b.x * alpha, a.y * (1.0f - alpha) + b.y * alpha, a.z * (1.0f - alpha) + b.z * alpha);
        }

        // fullfname, basepath already normalized
        public static string GetRelativeFileName(string fullfname, string basepath, bool ext)
        {
            // Cuts basepath off by length alone, so fullfname must start with it. With ext false,
            // text from the last '.' is dropped as well. Example: base "C:\data" and file
            // "C:\data\maps\a.txt" give "/maps/a", because no trailing separator was in the base.
            // A name with no '.' gives a negative length, and Substring throws.
            string fname = System.IO.Path.GetFullPath(fullfname);
            basepath = System.IO.Path.GetFullPath(basepath);

            int start = basepath.Length;
            int length = ext ? fname.Length - start : fname.LastIndexOf('.') - start;
            return fname.Substring(start, length).Replace("\\","/");
        }

	    public static T LoadResource<T>(string name)
	        where T : Object
	    {
	        // Throws CLHSThrowCommon when Resources.Load finds nothing, so callers never get null
	        // back.
	        T ret = (T)Resources.Load(name, typeof(T));
	        if (ret == null)
	        {
	            throw new CLHSThrowCommon("Resource " + name + " load failed.");
	        }
	        return ret;
	    }
        
        public static bool IsIntersect(ref Rect rect1, ref Rect rect2)
        {
            // Edges count as intersecting, so rectangles that only touch return true.
            return rect1.xMin <= rect2.xMax && rect1.xMax >= rect2.xMin && rect1.yMin <= rect2.yMax && rect1.yMax >= rect2.yMin; 
        }

        /// <summary>
        /// Returns -1 when rect does not overlap rangeRect and 0 when pos is inside rect. When pos
        /// lies within only the x or only the y band, it returns the distance to the nearer edge
        /// across the other axis. Otherwise it returns the corner distance, and minRange is applied
        /// only there. Example: rect (0,0,10,10) and pos (13,14) give tempX 3, tempY 4 and distance
        /// 5, so minRange 4 gives -1 and minRange 6 gives 5.
        /// </summary>
        public static float GetDistance(ref Rect rect, ref Vector2 pos, float minRange, ref Rect rangeRect)
        {
            // if x, y ranges are intersect separately, the rect is intersect.
            if (!IsIntersect(ref rect, ref rangeRect))
            {
                return -1.0f;
            }

            float deltaxmin = pos.x - rect.x;
            float deltaymin = pos.y - rect.y;

            float deltaxmax = pos.x - rect.x - rect.width;
            float deltaymax = pos.y - rect.y - rect.height;
 
            // pos inside regeion.
            if (deltaymin * deltaymax <= 0.0f)
            {
                // pos inside square
                if (deltaxmin * deltaxmax <= 0.0f)
                {
                    return 0.0f;
                }
                // min distance of xmin, xmax
                return System.Math.Min(System.Math.Abs(deltaxmin), System.Math.Abs(deltaxmax));
            }
            else
            {
                // min distance of ymin, ymax
                if (deltaxmin * deltaxmax <= 0.0f)
                {
                    return System.Math.Min(System.Math.Abs(deltaymin), System.Math.Abs(deltaymax));
                }
            }
            float tempX = System.Math.Min(System.Math.Abs(deltaxmin), System.Math.Abs(deltaxmax));
            float tempY = System.Math.Min(System.Math.Abs(deltaymin), System.Math.Abs(deltaymax));

            float distance = (float)System.Math.Sqrt(tempX * tempX + tempY * tempY);
            return distance > minRange? -1.0f : distance;
        }
        
        public static Quaternion GetRotationFromMatrix(ref Matrix4x4 matrix)
        {
            // Column 2 of the matrix is taken as the forward axis and column 1 as the up axis.
            return Quaternion.LookRotation(matrix.GetColumn(2), matrix.GetColumn(1));
        }
        
        public static void AttachToParentWithoutTransformChange(GameObject parent, GameObject obj)
        {
            // Assigning transform.parent keeps the world transform and rewrites the local values,
            // so these are saved first and restored afterwards; obj then takes its old local
            // values relative to the new parent.
            Vector3 pos = obj.transform.localPosition;
            Vector3 scale = obj.transform.localScale;
            Quaternion rot = obj.transform.localRotation;
            obj.transform.parent = parent.transform;
            obj.transform.localPosition = pos;
            obj.transform.localScale = scale;
            obj.transform.localRotation = rot;
        }

        public static void SendMessageToAllBehaviours<T>(GameObject master, bool start, bool update) 
            where T : MonoBehaviour
        {
            if (master == null)
            {
                return;
            }
            // GetComponentsInChildren includes master itself and, by default, skips inactive
            // objects.
            T[] components = master.GetComponentsInChildren<T>();
            System.Collections.Generic.HashSet<GameObject> sentObjects = new System.Collections.Generic.HashSet<GameObject>();

            for (int i = 0; i < components.Length; i++)
            {
                if (!components[i].gameObject.activeInHierarchy)
                {
                    continue;
                }
                if (!components[i].enabled)
                {
                    continue;
                }
                // HashSet.Add returns false for a GameObject already handled, so an object with
                // several T components gets each message once.
                if (!sentObjects.Add(components[i].gameObject))
                {
                    continue;
                }
                if (start)
                {
                    // SendMessage reaches every MonoBehaviour on the GameObject, not only T, and
                    // DontRequireReceiver keeps a missing method from raising an error. Start goes
                    // out before the update messages.
                    components[i].gameObject.SendMessage("Start", components[i].gameObject, SendMessageOptions.DontRequireReceiver);
                }
                if (update)
                {
                    components[i].gameObject.SendMessage("FixedUpdate", components[i].gameObject, SendMessageOptions.DontRequireReceiver);
                    components[i].gameObject.SendMessage("Update", components[i].gameObject, SendMessageOptions.DontRequireReceiver);
                    if (components[i].enabled)
                    {
                        components[i].gameObject.SendMessage("OnEnable", components[i].gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        components[i].gameObject.SendMessage("OnDisable", components[i].gameObject, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search in child order that checks the node itself first; it returns the
        /// first match and null when nothing matches.
        /// </summary>
        public static Transform FindTransformRecursively(Transform transform, string name)
        {
            if (transform.name == name)
            {
                return transform;
            }

            for (int i=0; i<transform.childCount; ++i)
            {
                Transform child = transform.GetChild(i);
                Transform ret = FindTransformRecursively(child, name);
                if (ret != null)
                {
                    return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives pixels per world unit along x and y. The parent's scale is read from the matrix
        /// diagonal, so parent rotation is not taken into account. Example: an unrotated
        /// orthographic camera of size 5, 1280x720, aspect 16/9 gives m00 = 1/(5*16/9) and x = 1280
        /// * 0.1125 / 2 = 72; y = 720 * 0.2 / 2 = 72.
        /// </summary>
        public static Vector3 GetScreenUnitSize(Camera camera, Transform transform)
        {
            Vector3 result = Vector3.zero;
            Vector3 growScale = Vector3.zero;
            if (transform.parent == null)
            {
                growScale.Set(1.0f, 1.0f, 0.0f);
            }
            else
            {
                Matrix4x4 parentmat = transform.parent.localToWorldMatrix;
                growScale.Set(parentmat.m00, parentmat.m11, 0.0f);
            }
            Matrix4x4 projView = camera.projectionMatrix * camera.worldToCameraMatrix;
            
            result.x = camera.pixelWidth * growScale.x * projView.m00 / 2.0f;
            result.y = camera.pixelHeight * growScale.y * projView.m11 / 2.0f;
            result.z = 0.0f;
            
            return result;
        }

        public static void SetCameraRotationToTarget(Camera camera, Vector3 targetpos, float projx, float projy, Vector3 up)
        {
            // The first aim has to be applied before the matrices are read, because
            // worldToCameraMatrix follows the new rotation.
            Quaternion target = Quaternion.LookRotation(targetpos - camera.transform.position, up);
            camera.transform.rotation = target;
            
            Matrix4x4 invMat = (camera.projectionMatrix * camera.worldToCameraMatrix).inverse;
            // Unprojects the clip-space point (-projx, -projy) on the far plane and aims at it, so
            // the target shifts towards (projx, projy) on screen; with 0, 0 the point lies on the
            // current forward axis and the aim is unchanged.
            Vector3 destPos = invMat.MultiplyPoint(new Vector3(-projx, -projy, 1.0f));
            camera.transform.rotation = Quaternion.LookRotation(destPos - camera.transform.position, up);
        }

        /// <summary>
        /// Inclusive test by sign products, which also works when min and max are swapped on an
        /// axis: min (0,0), max (10,10) and pos (5,12) give 12 * -2 &lt; 0, so the result is false.
        /// </summary>
        public static bool IsContains(Vector2 min, Vector2 max, Vector2 pos)
        {
            Vector2 one = pos - min;
            Vector2 two = max - pos;
            return one.x * two.x >= 0.0f && one.y * two.y >= 0.0f;
        }
        
        public static bool IsContains(Vector3 min, Vector3 max, Vector3 pos)
        {
            Vector3 one = pos - min;
            Vector3 two = max - pos;
            return one.x * two.x >= 0.0f && one.y * two.y >= 0.0f && one.z * two.z >= 0.0f;
        }

        public static int EncodeYMD(System.DateTime date)
        {
            // Year goes in bits 16 and up, month in bits 8-15 and day in bits 0-7, so encoded
            // values sort in date order; the largest year, 9999, shifted by 16 still fits in an
            // int.
            return (date.Year << 16) + (date.Month << 8) + date.Day;
        }

        public static System.DateTime DecodeYMD(int data)
        {
            return new System.DateTime(data >> 16, (data >> 8) & 0xff, data & 0xff);
        }
        
        public static bool IsSameDay(System.DateTime last, System.DateTime current)
        {
            // Compares calendar fields only, so time of day and DateTimeKind are ignored.
            return last.Year == current.Year && last.Month == current.Month && last.Day == current.Day;
        }

        public static bool IsSameWeek(System.DateTime last, System.DateTime current)
        {
            // Weeks run Sunday to Saturday because DayOfWeek counts Sunday as 0: a Saturday
            // followed by the next day's Sunday gives 0 < 6, so the result is false.
            return (current - last).Days < 7 && current.DayOfWeek >= last.DayOfWeek;
        }

        public static void MakeTimeSpanString(out int num, out string str, System.DateTime date)
        {
            System.DateTime current = CLHSTime.GetCurrentDateTime();

            // A date in the future counts as "today".
            if (current <= date)
            {
                num = 0;
                str = "today";
                return;
            }
            
            // Buckets use integer division: 20 days gives 2 "weeks_ago", and 45 days gives 1
            // "months_ago".
            System.TimeSpan span = current - date;
            if (span.Days < 1)
            {
                num = 0;
                str = "today";
            }
            else if (span.Days < 7)
            {
                num = span.Days;
                str = "days_ago";
            }
            else if (span.Days < 30)
            {
                num = span.Days / 7;
                str = "weeks_ago";
            }
            else if (span.Days < 365)
            {
                num = span.Days / 30;
                str = "months_ago";
            }
            else
            {
                num = span.Days / 365;
                str = "years_ago";
            }
        }

        public static void MakeRemainedTimeString(out int num, out string str, System.DateTime date)
        {
            System.DateTime current = CLHSTime.GetCurrentDateTime();
            if (date <= current)
            {
                num = 0;
                str = "hours";
                return;
            }
            
            // Under one day gives only the whole-hours part: 5 h 30 min gives 5 "hours". 10 days
            // gives 1 "weeks".
            System.TimeSpan span = date - current;
            if (span.Days < 1)
            {
                num = span.Hours;
                str = "hours";
            }
            else if (span.Days < 7)
            {
                num = span.Days;
                str = "days";
            }
            else if (span.Days < 30)
            {
                num = span.Days / 7;
                str = "weeks";
            }
            else if (span.Days < 365)
            {
                num = span.Days / 30;
                str = "month";
            }
            else
            {
                num = span.Days / 365;
                str = "years";
            }
        }
        
        public static System.DateTime GetDateTimeFromUnixTimestamp(double time)
        {
            // The result has DateTimeKind.Unspecified but holds a UTC time.
            System.DateTime utcstart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            utcstart = utcstart.AddSeconds(time); // UTC time. Therefore, script not change currenttime to local.
            return utcstart;
        }

        public static System.DateTime GetDateTimeFromUnixTimestamp(LitJson.JsonData timedata)
        {
            // Parses the JSON value's text form, so a value that is not numeric throws
            // FormatException.
            return GetDateTimeFromUnixTimestamp(System.Convert.ToDouble(timedata.ToString()));
        }

        public static System.DateTime GetDateTimeFromUnixTimestamp(string timedata)
        {
            return GetDateTimeFromUnixTimestamp(System.Convert.ToDouble(timedata));
        }

        // in seconds
        public static double GetUnixTimestampFromDateTime(System.DateTime datetime)
        {
            // DateTimeKind is ignored, and times before the epoch are clamped to 0.
            System.DateTime utcstart = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
            double seconds = (datetime - utcstart).TotalSeconds;
            return seconds >= 0.0 ? seconds : 0.0;
        }

        public static void RefreshAllMeshes()
        {
            // Reads each mesh array and writes it back so the data is assigned again. Skinned
            // renderers use sharedMesh, while MeshFilter.mesh gives each filter its own mesh
            // instance.
            Object[] objs = Object.FindObjectsOfType(typeof(SkinnedMeshRenderer));
            foreach (SkinnedMeshRenderer obj in objs)
            {
                if (obj.sharedMesh == null)
                {
                    continue;
                }
                obj.sharedMesh.vertices = obj.sharedMesh.vertices;
                obj.sharedMesh.colors = obj.sharedMesh.colors;
                obj.sharedMesh.colors32 = obj.sharedMesh.colors32;
                obj.sharedMesh.uv = obj.sharedMesh.uv;
            }
            objs = Object.FindObjectsOfType(typeof(MeshFilter));
            foreach (MeshFilter obj in objs)
            {
                if (obj.mesh == null)
                {
                    continue;
                }
                obj.mesh.vertices = obj.mesh.vertices;
                obj.mesh.colors = obj.mesh.colors;
                obj.mesh.colors32 = obj.mesh.colors32;
                obj.mesh.uv = obj.mesh.uv;
            }
        }

        public static void CreateOneTemporaryEffect(GameObject gobj, string effectname)
        {
            // Removes at most one earlier copy of the effect, the first found by name; Destroy
            // takes effect at the end of the frame, so both copies can exist until then.
            Transform tobj = CLHSUtilFuncs.FindTransformRecursively(gobj.transform, effectname);
            if (tobj != null)
            {
                GameObject ptobj = tobj.gameObject;
                DestroyGameObject(ref ptobj);
            }
            GameObject effect = CLHSUtilFuncs.LoadResource<GameObject>(effectname);
            if (effect == null)
            {
                return;
            }
            GameObject addObject = (GameObject)GameObject.Instantiate(effect);
            // The instance gets the effect's name so the next call can find and replace it.
            addObject.name = effectname;
            AttachToParentWithoutTransformChange(gobj, addObject);
        }

        public static bool CopyGameData2File(string _src, string dest)
        {
            string src = CLHSSerializerBase.s_GameDataDir + _src;
            try
            {
                // The WWW branch polls on the calling thread and blocks it until the download
                // ends; an empty download returns false and writes nothing.
                if (CLHSSerializerBase.s_UseWWWForGameData)
                {
                    WWW wwwFile = new WWW(src);
                    while (!wwwFile.isDone) // waiting: not thread but freeze.
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                    if (wwwFile.bytes.Length == 0)
                    {
                        return false;
                    }
                    System.IO.FileStream wwwDest = System.IO.File.Open(dest, System.IO.FileMode.Create);
                    wwwDest.Write(wwwFile.bytes, 0, wwwFile.bytes.Length);
                    wwwDest.Close();
                }
                else
                {
                    // File.Copy overwrites an existing destination.
                    System.IO.File.Copy(src, dest, true);
                }
            }
            catch (System.Exception)
            {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Gamedata file {0} copy failed.", _src);
                // A partly written destination is removed, so a failed copy leaves no file behind.
                System.IO.File.Delete(dest);
                return false;
            }

            return true;
        }
        
        public static string GetBytesString(byte[] buf)
        {
            // Two lowercase hex characters per byte: {0x0A, 0xFF} gives "0aff".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i=0; i<buf.Length; ++i)
            {
                sb.Append(buf[i].ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads only the text between the first and the second '?', and no URL decoding is done.
        /// The first occurrence of a key wins, and a key without '=' maps to an empty string. Text
        /// after a second '=' is dropped: "a?x=1&amp;y&amp;x=2&amp;k=a=b" gives x = "1", y = "", k
        /// = "a".
        /// </summary>
        public static System.Collections.Generic.Dictionary<string, string> GetURLParams(string url)
        {
            System.Collections.Generic.Dictionary<string, string> result = new System.Collections.Generic.Dictionary<string, string>();

            // split ?
            string[] questionsplit = url.Split(new char[] { '?' });
            if (questionsplit.Length < 2)
            {
                return result;
            }

            // split &
            string[] andsplit = questionsplit[1].Split(new char[] { '&' });

            for (int i = 0; i < andsplit.Length; ++i)
            {
                // split =
                string[] entryadd = andsplit[i].Split(new char[] { '=' });

                if (result.ContainsKey(entryadd[0]))
                {
                    continue;
                }

                if (entryadd.Length < 2)
                {
                    result.Add(entryadd[0], string.Empty);
                }
                else
                {
                    result.Add(entryadd[0], entryadd[1]);
                }
            }

            return result;
        }

        public static bool LoadGameDataFile(out byte[] result, string fname, bool notgamedatafolder)
        {
            // With notgamedatafolder the path is built under Application.streamingAssetsPath;
            // otherwise s_GameDataDir is the prefix.
            string filepath = notgamedatafolder ? string.Format("{0}/{1}", Application.streamingAssetsPath, fname) : CLHSSerializerBase.s_GameDataDir + fname;
            result = null;
            try
            {
                if (CLHSSerializerBase.s_UseWWWForGameData)
                {
                    WWW wwwFile = new WWW(filepath);
                    while (!wwwFile.isDone) // waiting: not thread but freeze.
                    {
                        System.Threading.Thread.Sleep(10);
                    }
                    if (wwwFile.bytes.Length == 0)
                    {
                        return false;
                    }
                    // Copies the downloaded bytes into a new array that the caller owns.
                    result = new byte[wwwFile.bytes.Length];
                    wwwFile.bytes.CopyTo(result, 0);
                }
                else
                {
                    if (!System.IO.File.Exists(filepath))
                    {
                        CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, string.Format("File {0} not found.", filepath));
                        return false;
                    }
                    System.IO.FileStream iFile = System.IO.File.Open(filepath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                    // result is assigned before the read, so after a failure it can be non-null;
                    // callers must check the return value, not result.
                    result = new byte[iFile.Length];
                    iFile.Read(result, 0, (int)iFile.Length);
                    iFile.Close();
                }
            }
            catch (System.Exception e)
            {
                CLHSErrorManager.ShowMessage(CLHSErrorManager.EType.MSG_ERROR, "Gamedata file {0} load failed: {1}.", fname, e.ToString());
                return false;
            }

            return true;
        }
    }
}
