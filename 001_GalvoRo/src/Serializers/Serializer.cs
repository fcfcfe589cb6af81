/*
 * Converts objects to and from bytes in two ways. One is UTF-8 JSON text through System.Text.Json,
 * with the options rebuilt on every call. The other is a raw memory image of a structure through
 * Marshal, copied via a pinned byte array. The JSON pair maps null input to null or default, and
 * the raw pair takes its byte count from Marshal.SizeOf.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GalvoRo.Serializers
{
    public static class Serializer
    {
        /// <summary>
        /// objData를 ByteArray로 변환학고 그 ByteArray를 리턴
        /// </summary>
        /// <param name="objData"></param>
        /// <returns></returns>
        public static byte[] ObjectToByteArray(object objData)
        {
            // A null object yields null rather than the JSON text null, and ByteArrayToObject
            // turns a null or empty array back into default.
            if (objData == null)
                return null;

            return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(objData, GetJsonSerializerOptions()));
        }

        /// <summary>
        /// byteArray내용을 T형태로 변환 해주는 형태
        /// 가장 중요한 함수임 이 함수로 다 알아서 처리 해줌 
        /// List 일때는 List로 Dictinary일때는 Dictinary로 객체일때는 일반적인 오브젝트로 보내면 알아서 ByteArray의 객체를 변환해줌 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="byteArray"></param>
        /// <returns></returns>
        public static T ByteArrayToObject<T>(byte[] byteArray)
        {
            if (byteArray == null || byteArray.Length == 0)
                return default(T);

            return JsonSerializer.Deserialize<T>(byteArray, GetJsonSerializerOptions());
        }

        /// <summary>
        /// A null naming policy keeps property names exactly as declared. Case-insensitive matching
        /// and trailing commas make reading more lenient, and null properties are left out when
        /// writing.
        /// </summary>
        internal static JsonSerializerOptions GetJsonSerializerOptions()
        {
            return new JsonSerializerOptions
            {
                PropertyNamingPolicy = null,
                WriteIndented = true,
                AllowTrailingCommas = true,
                DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
                PropertyNameCaseInsensitive = true,
                Encoder = JavaScriptEncoder.Default
            };
        }

        public static object RawDeserializeEx(byte[] rawdatas, Type anytype)
        {
            int rawsize = Marshal.SizeOf(anytype);
            // A buffer shorter than the structure returns null instead of reading past its end;
            // extra trailing bytes are ignored.
            if (rawsize > rawdatas.Length) return null;

            // Pinning keeps the garbage collector from moving the array while its address is in
            // use; the handle is freed once the structure has been copied.
            GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();
            object obj = Marshal.PtrToStructure(buffer, anytype);
            handle.Free();
            return obj;
        }

        public static byte[] RawSerializeEx(object anything)
        {
            int rawsize = Marshal.SizeOf(anything);
            byte[] data = new byte[rawsize];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();
            Marshal.StructureToPtr(anything, buffer, false);
            handle.Free();
            return data;
        }
    }
}
