using System;
using System.Collections.Generic;
using System.Linq;

namespace WelvaZa.Background
{
    public static class Utility_Convertion
    {
        /// <summary>
        /// Splits a semicolon-joined id list; a null input throws inside the try, is logged, and an
        /// empty list is returned. An empty string yields an empty list.
        /// </summary>
        public static List<String> DeserializeListObjectId(string listSerialized)
        {
            List<String> _listObjectid = new List<String>();
            try
            {
                _listObjectid = listSerialized.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("DeserializeListObjectId Failed Input[" + listSerialized + "] " + e));
            }
            return _listObjectid;
        }
        /// <summary>
        /// Joins ids with ';' so DeserializeListObjectId can split them back; a null list gives an
        /// empty string.
        /// </summary>
        public static string SerializeListObjectId(List<String> listObjectId)
        {
            String _serializedString = String.Empty;
            try
            {
                if (listObjectId != null)
                {
                    _serializedString = string.Join(";", new List<String>(listObjectId).ToArray());
                }
            }
            catch (Exception e)
            {
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Low, String.Format("SerializeListObjectId Failed Input[{0}] " + e, listObjectId));
            }
            return _serializedString;
        }

    }
}
