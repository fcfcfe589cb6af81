using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalvoRo;

namespace OxygenEngine.Model.SmartKeys.CommandSenders
{
    public abstract class AbstractByteCommandSender : ICommandSender
    {
        public abstract System.Type CommandType { get; }
        public abstract void Dispose();
        public abstract void SendCommand(ISmartKeyCommand command);

        protected byte[] GetCommandBytes(string commandString)
        {
            byte[] retVal = null;

            if (string.IsNullOrEmpty(commandString)) return retVal;

            try
            {
                retVal = ParseCommand(commandString);
            }
            catch { }

            return retVal;
        }

        public byte[] ParseCommand(string sinput)
        {
            int int_hex;
            int int_int;
            int countcom;

            List<byte> list_asci_bytes = new List<byte>();
            string value = sinput;

            if (string.IsNullOrEmpty(value)) return list_asci_bytes.ToArray();

            while (value.Length > 0)
            {
                countcom = value.IndexOf(",");
                int quoteStart = value.IndexOf('"');
                if (quoteStart >= 0 && quoteStart < countcom)
                {
                    int quoteEnd = value.IndexOf('"', quoteStart + 1);
                    if (quoteEnd >= 0) countcom = value.IndexOf(",", quoteEnd);
                }

                // count all the command
                int countstringcom = value.Count(x => x.Equals(','));
                // count byte to send
                int countbyte = value.Length - countstringcom;

                //il comando è da inserire singolarmente //
                //scorpora Comando dalla stringa
                string mycom;
                if (countcom >= 0)
                {
                    mycom = value.Substring(0, countcom).Trim();
                    value = value.Substring(countcom + 1);
                }
                else
                {
                    mycom = value.Trim();
                    value = "";
                }

                //Il comando è una stringa asci da inserire char per char

                //Stringa di testo
                // Aggiunta della modalità stringa ascii
                if (mycom.IndexOf('"') >= 0)
                {
                    int indexstring = mycom.IndexOf('"');
                    mycom = mycom.Substring(indexstring + 1);
                    indexstring = mycom.IndexOf('"');

                    if (indexstring >= 0)
                        mycom = mycom.Substring(0, indexstring);

                    //Aggiungio il comando alla lista processata

                    list_asci_bytes.AddRange(Encoding.UTF8.GetBytes(mycom));

                    // Qui c'è la singola stringa con il commnado che posso aggiungere
                }

                // Comando esadecimale
                else if (TryParseHexToken(mycom, out byte hexByte))
                {
                    //Aggiungio il comando alla lista processata

                    list_asci_bytes.Add(hexByte);
                    // Questa è il singolo byte convertito da esadecimale
                }

                // Comando numerico
                else if ((int.TryParse(mycom, out int_int)) & (int_int <= 255) & (int_int >= 0))
                {
                    //Aggiungo il comando alla lista processata

                    list_asci_bytes.Add((byte)int_int);
                    // Qui c'è il singolo byte
                }

                // Comando stringa ma senza apici
                else
                {
                    // Aggiunta modalità stringa ascii
                    //Aggiungo il comando alla lista processata
                    list_asci_bytes.AddRange(Encoding.UTF8.GetBytes(mycom));

                    if (countcom > 0) list_asci_bytes.AddRange(Encoding.UTF8.GetBytes(","));
                }
            }

            byte[] list_asci = list_asci_bytes.ToArray();

            return list_asci;
        }

        private static bool TryParseHexToken(string token, out byte parsed)
        {
            parsed = 0;
            string upper = token.ToUpper();
            int hindex = upper.IndexOf("H");
            if (hindex < 0) hindex = upper.IndexOf("X");
            if (hindex < 0) return false;

            string digits;
            if (hindex == 0) digits = token.Substring(1);
            else if (hindex == 1 && token[0] == '0' && token.Length > 2) digits = token.Substring(2);
            else if (hindex == token.Length - 1) digits = token.Substring(0, hindex);
            else return false;

            return byte.TryParse(digits, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out parsed);
        }
    }
}
