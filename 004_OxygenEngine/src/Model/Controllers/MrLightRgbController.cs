using GalvoRo;
using Newtonsoft.Json;
using OxygenEngine.Model.Settings.MrLightRgb;
using OxygenEngine.Model.Sources;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace OxygenEngine.Model.Controllers
{
    public class MrLightRgbController
    {
        MrLightRgbSettings settings;

        /// <summary>
        /// On-air sources mapped to the device their light uses; a key's presence means that source
        /// is on air.
        /// </summary>
        Dictionary<Source, MrLightRgbSettingsDevice> dicOnairCache = new Dictionary<Source, MrLightRgbSettingsDevice>();

        /// <summary>
        /// On-air sources in the order they went on air; SetOnairLight scans it to find the most
        /// recent remaining source on the same device.
        /// </summary>
        List<Source> lstOnairOrder = new List<Source>();

        public MrLightRgbController(MrLightRgbSettings settings)
        {
            this.settings = settings;

            foreach (MrLightRgbSettingsDevice device in settings.Devices.Values)
            {
                // Subscribes only to devices present at construction; devices added later to
                // settings.Devices are not watched.
                device.OnDeviceChanged += Device_OnDeviceChanged;
            }
        }

        /// <summary>
        /// Fetches colors first, then effects, and replaces both sets on the device. A disabled
        /// device is left untouched. A failed fetch yields an empty set, which still overwrites the
        /// device's lists.
        /// </summary>
        public async Task CheckDeviceUpdatedData(MrLightRgbSettingsDevice device)
        {
            if (!device.DeviceEnabled)
                return;

            //ottengo i colori
            Dictionary<string, MrLightRgbColor> currentColors = await GetDeviceAvailbleColors(device);

            //ottengo gli effetti
            Dictionary<string, MrLightRgbEffect> currentEffects = await GetDeviceAvailableEffects(device);

            //aggiorno i dati
            device.SetColors(currentColors);
            device.SetEffects(currentEffects);
        }

        /// <summary>
        /// Example: sources A and B both use device D. A goes on air, then B, so the order is [A,
        /// B]. When B goes off, A is found as the candidate and its colors and effect are sent. No
        /// on command is sent, because setStatus is false. When A later goes off, no candidate
        /// remains, so D is switched off.
        /// </summary>
        public void SetOnairLight(Source source, bool onair)
        {
            if (!(source is SourceMicMono SMMsource))
                return;

            MrLightRgbIDs mrLightIdDevice = SMMsource.MrLight.Id;

            if (mrLightIdDevice == MrLightRgbIDs.none)
                return;
                        
            if(!settings.Devices.TryGetValue(mrLightIdDevice,out MrLightRgbSettingsDevice device))
                return;

            // Being in the cache already matches the requested state, so repeated calls with the
            // same state do nothing.
            if (dicOnairCache.ContainsKey(source) == onair)
                return;

            // Keeps the original request; onair may be switched to true below when another source
            // still holds the device.
            bool setStatus = onair;

            //aggiorno la cache
            if (onair)
            {                
                dicOnairCache[source] = device;
                lstOnairOrder.Add(source);
            }
            else
            {
                //rimuovo la source dalla cache
                dicOnairCache.Remove(source);
                lstOnairOrder.Remove(source);

                //cerco l'ultima source che ha il mranager rgb in onair
                SourceMicMono candidate = null;
                // Keeps the last match in on-air order, so the most recently activated source that
                // remains on this device wins.
                foreach(var s in lstOnairOrder)
                {
                    if (dicOnairCache[s] == device)
                        candidate = s as SourceMicMono;
                }

                if (candidate != null)//se trovo qualcosa
                {
                    SMMsource = candidate;
                    onair = true;
                }
            }
            
            // DefaultKey means the source defers to the device's own default color or effect.
            string color1 = SMMsource.MrLight.Color1;
            if (color1.Equals(MrLightRgbSettings.DefaultKey))
                color1 = device.Color1Id;

            string color2 = SMMsource.MrLight.Color2;
            if (color2.Equals(MrLightRgbSettings.DefaultKey))
                color2 = device.Color2Id;

            string effect = SMMsource.MrLight.Effect;
            if (effect.Equals(MrLightRgbSettings.DefaultKey))
                effect = device.EffectId;

            EngineLogger.AddLog(ENUM_LogType.MrLightRgbController, $"MrLightRgbController.SetOnairLight: {source.Name} mrlight: {mrLightIdDevice} onair:{onair} color1:{color1} color2:{color2} effect:{effect}");

            // Fire-and-forget: the caller does not wait for the HTTP requests, and their order
            // relative to other calls is not guaranteed.
            Task.Run(async () => {

                if (onair)
                {
                    //prendo dalla device i colori attuali stabiliti dalle cache
                    if (device.AvailableColors.TryGetValue(color1, out MrLightRgbColor color1Obj) && device.AvailableColors.TryGetValue(color2, out MrLightRgbColor color2Obj))
                        await SetDeviceLedParameters(device, int.Parse(effect), color1Obj.R, color1Obj.G, color1Obj.B, color2Obj.R, color2Obj.G, color2Obj.B);

                    // Only a real on-air request forces the light on. A fallback to another source
                    // just changes its parameters, since the light is already on.
                    if (setStatus)//forzo la on se e' necessario
                        await SetDeviceStatus(device, true);
                }
                else
                {
                    await SetDeviceStatus(device, false);
                }
            });            
        }

        /// <summary>
        /// Forgets all on-air state without sending anything to the devices.
        /// </summary>
        public void ClearCache()
        {
            dicOnairCache.Clear();
            lstOnairOrder.Clear();
        }

#pragma warning disable CA1721 // I nomi delle proprietà non devono corrispondere ai nomi del metodo di acquisizione.
        public MrLightRgbSettings Settings
        {
            get { return settings; }
        }
#pragma warning restore CA1721 // I nomi delle proprietà non devono corrispondere ai nomi del metodo di acquisizione.

        /// <summary>
        /// Copies values into the existing settings object, so the device subscriptions made in the
        /// constructor stay attached.
        /// </summary>
        public void CopyFrom(MrLightRgbSettings settings)
        {
            this.settings.CopyFrom(settings);
        }

        private void Device_OnDeviceChanged(MrLightRgbSettingsDevice sender)
        {
            // Blocks the raising thread until both HTTP fetches finish.
            CheckDeviceUpdatedData(sender).GetAwaiter().GetResult();
        }

        private async Task<Dictionary<string, MrLightRgbColor>> GetDeviceAvailbleColors(MrLightRgbSettingsDevice device)
        {
            Dictionary<string, MrLightRgbColor> retVal = new Dictionary<string, MrLightRgbColor>();

            if (device == null)
                return retVal;
            
            if(!device.DeviceEnabled)
                return retVal;

            if (String.IsNullOrEmpty(device.DeviceIp))
                return retVal;
            if (device.DeviceIp.Equals("0.0.0.0"))
                return retVal;

            string url = "http://" + device.DeviceIp + "/api/v1/getcolorlist";

            using (HttpClient client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // HTTP GET                    
                    HttpResponseMessage response = await client.GetAsync(String.Empty);

                    if (response.IsSuccessStatusCode)
                    {
                        string dataObjects = await response.Content.ReadAsStringAsync();
                        var respData = JsonConvert.DeserializeObject<MrLightRgbColorResponse>(dataObjects);

                        if (respData.ret != 0)
                            throw new Exception($"response is {respData.ret} msg={respData.msg}");

                        // A duplicate color name makes Add throw; the catch then returns the
                        // colors added before it.
                        foreach (var color in respData.pyl.colors)
                            retVal.Add(color.name, new MrLightRgbColor() { Name = color.name, Guid = color.name, R = color.r, G = color.g, B = color.b });
                    }
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.Error, $"MrLightRgbController.GetDeviceAvailablecolors url={url} : {e.Message}");
                }
                return retVal;
            }
        }

        /// <summary>
        /// Same flow as the color fetch, but without its own DeviceEnabled check;
        /// CheckDeviceUpdatedData makes that check before calling here.
        /// </summary>
        private async Task<Dictionary<string, MrLightRgbEffect>> GetDeviceAvailableEffects(MrLightRgbSettingsDevice device)
        {
            Dictionary<string, MrLightRgbEffect> retVal = new Dictionary<string, MrLightRgbEffect>();

            if (device == null)
                return retVal;

            if (String.IsNullOrEmpty(device.DeviceIp))
                return retVal;
            if (device.DeviceIp.Equals("0.0.0.0"))
                return retVal;

            string url = "http://" + device.DeviceIp + "/api/v1/geteffectlist";
            
            using (HttpClient client = new HttpClient())
            {
                try
                {                    
                    client.BaseAddress = new Uri(url);
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    // HTTP GET                    
                    HttpResponseMessage response = await client.GetAsync(String.Empty);
                    
                    if (response.IsSuccessStatusCode)
                    {
                        string dataObjects = await response.Content.ReadAsStringAsync();
                        var respData = JsonConvert.DeserializeObject<MrLightRgbEffectResponse>(dataObjects);

                        if (respData.ret != 0)
                            throw new Exception($"response is {respData.ret} msg={respData.msg}");

                        foreach(var effect in respData.pyl.effectList)
                        {                            
                            // The numeric effect id, as text, is both key and Guid.
                            retVal.Add(effect.id.ToString(), new MrLightRgbEffect() { Name = effect.name, Guid = effect.id.ToString() });
                        }                        
                    }
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.Error, $"MrLightRgbController.GetDeviceAvailableEffects url={url} : {e.Message}");
                }
            }

            //ritorno (ci puo' anche essere vuota)
            return retVal;
        }

        /// <summary>
        /// Posts wLightState 1 for on or 0 for off. A non-success status is logged like any other
        /// error, and there is no retry.
        /// </summary>
        private async Task SetDeviceStatus(MrLightRgbSettingsDevice device, bool on)
        {
            if (device == null)
                return;
            
            if (String.IsNullOrEmpty(device.DeviceIp))
                return;
            if (device.DeviceIp.Equals("0.0.0.0"))
                return;

            string url = "http://" + device.DeviceIp + "/api/v1/lightonoff";

            using (HttpClient client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(url);

                    // Add an Accept header for JSON format.
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var objSend = new
                    {
                        wLightState = on ? 1 : 0,                        
                    };

                    string jsonData = JsonConvert.SerializeObject(objSend);                    
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    // The absolute path replaces BaseAddress's path; it is the same endpoint the
                    // logged URL names.
                    HttpResponseMessage response = await client.PostAsync("/api/v1/lightonoff", content);

                    if (!response.IsSuccessStatusCode)
                        throw new Exception("IsSuccessStatusCode is false");
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.Error, $"MrLightRgbController.SetDeviceStatus url={url} : {e.Message}");
                }
            }
        }


        /// <summary>
        /// Posts the LED mode together with a main and a second RGB triple. The caller supplies the
        /// values straight from the device's fetched colors.
        /// </summary>
        private async Task SetDeviceLedParameters(MrLightRgbSettingsDevice device, int mode, int mainR, int mainG, int mainB, int secondR, int secondG, int secondB)
        {
            if (device == null)
                return;
            
            if (String.IsNullOrEmpty(device.DeviceIp))
                return;
            if (device.DeviceIp.Equals("0.0.0.0"))
                return;

            string url = "http://" + device.DeviceIp + "/api/v1/setledparameters";

            using (HttpClient client = new HttpClient())
            {
                try
                {
                    client.BaseAddress = new Uri(url);

                    // Add an Accept header for JSON format.
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var objSend = new
                    {
                        wLedMode = mode,                        
                        wMainR = mainR,
                        wMainG=mainG,
                        wMainB = mainB,
                        wSecondR = secondR,
                        wSecondG = secondG,
                        wSecondB = secondB
                    };

                    string jsonData = JsonConvert.SerializeObject(objSend);
                    var content = new StringContent(jsonData, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync("/api/v1/setledparameters", content);

                    if (!response.IsSuccessStatusCode)
                        throw new Exception("IsSuccessStatusCode is false");
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.Error, $"MrLightRgbController.SetDeviceLedParameters url={url} : {e.Message}");
                }
            }
        }
    }
}
