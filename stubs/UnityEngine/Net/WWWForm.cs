// Stand-in for UnityEngine's WWWForm: form fields for a POST, sent url-encoded, or as multipart
// form data once it holds binary data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        class Part
        {
            public string name, fileName, mimeType;
            public byte[] value;
        }

        readonly List<Part> parts = new List<Part>();
        readonly string boundary = Guid.NewGuid().ToString("N");
        bool multipart;

        /// <summary>
        /// Unity also has an AddField overload for int values and one taking an Encoding; this stub
        /// takes only strings, as UTF-8.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            parts.Add(new Part { name = fieldName, value = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            parts.Add(new Part { name = fieldName, value = contents ?? new byte[0], fileName = fileName,
                mimeType = mimeType ?? "application/octet-stream" });
            multipart = true;
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary
                                              : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream s = new MemoryStream();
                if (!multipart)
                {
                    for (int i = 0; i < parts.Count; i++)
                        Write(s, (i > 0 ? "&" : "") + WebUtility.UrlEncode(parts[i].name) + "="
                            + WebUtility.UrlEncode(Encoding.UTF8.GetString(parts[i].value)));
                    return s.ToArray();
                }
                foreach (Part p in parts)
                {
                    Write(s, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + p.name + "\"");
                    if (p.mimeType == null) Write(s, "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    else Write(s, (p.fileName != null ? "; filename=\"" + p.fileName + "\"" : "")
                                  + "\r\nContent-Type: " + p.mimeType + "\r\n\r\n");
                    s.Write(p.value, 0, p.value.Length);
                    Write(s, "\r\n");
                }
                Write(s, "--" + boundary + "--\r\n");
                return s.ToArray();
            }
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}
