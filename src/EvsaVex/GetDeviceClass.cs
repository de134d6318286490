/*
 * Chooses a storage device through a small state machine. getdevice arms a request, Update opens
 * the platform's device selector once the request has waited 100 ms and the guide is closed, and
 * the selector callback records the outcome in GotDevice. While a device is held, Update watches
 * for it being disconnected and re-arms the request. Draw shows the loaded flag texture only when
 * the selector returned no device.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace EvsaVex
{
    public class GetDeviceClass
    {
        public StorageDevice MainDevice;

        /// <summary>
        /// 0 while a choice is pending or not yet asked for, 1 when the selector returned no
        /// device, 2 when a device was chosen.
        /// </summary>
        public byte GotDevice = 0;

        bool GetDeviceRequest = false;
        Texture2D DeviceFlag;

        /// <summary>
        /// Game time at which the current attempt started; the selector opens only once 100 ms have
        /// passed since then.
        /// </summary>
        TimeSpan devicetime = TimeSpan.Zero;

        /// <summary>
        /// True while the selector is open, so Update does not open a second one.
        /// </summary>
        bool SelectingDevice = false;
        bool firsttry = false;

        GameEngineClass parent;

        public GetDeviceClass(ContentManager Content, string path, GameEngineClass theparent)
        {
            if (DeviceFlag == null)
            {
                DeviceFlag = Content.Load<Texture2D>(path);
            }

            parent = theparent;
        }


        public void Update(PlayerIndex curindex, ref GameTime time)
        {
           
            if (GotDevice == 0)
            {
                if (GetDeviceRequest == true && SelectingDevice == false)
                {
                    if (firsttry == false)
                    {
                        devicetime = time.TotalGameTime;
                        firsttry = true;
                    }
                    if (Gamer.SignedInGamers[curindex] == null && MainDevice != null)
                    {
                        MainDevice = null;
                    }
                    
                    if (MainDevice == null || MainDevice.IsConnected == false)
                    {
                        if (devicetime.TotalMilliseconds + 100 < time.TotalGameTime.TotalMilliseconds)
                        {
                            // With the guide already showing, the attempt is restarted, so its 100
                            // ms wait begins again on a later frame.
                            if (Guide.IsVisible)
                            {
                                firsttry = false;
                                return;
                            }
                            try
                            {
                                SelectingDevice = true;
                                // The selector completes asynchronously and calls
                                // findstoragedevice; if opening it throws, the flags are cleared
                                // so a later Update tries again.
                                StorageDevice.BeginShowSelector(findstoragedevice, "getdevice");
                            }
                            catch { SelectingDevice = false; firsttry = false; }
                        }
                    }                   
                }
            }
            else
            {
                if (MainDevice != null && GotDevice == 2)
                {
                    if (MainDevice.IsConnected == false)
                    {
                        try
                        {
                            // Clearing the request first lets getdevice re-arm it, which sets
                            // GotDevice back to 0 and starts a new selection.
                            GetDeviceRequest = false;
                            getdevice(ref time, curindex);
                        }
                        catch { }
                    }
                }
            }
        }

        private void findstoragedevice(IAsyncResult result)
        {
            StorageDevice device = StorageDevice.EndShowSelector(result);
            MainDevice = device;
            
            SelectingDevice = false;

            if (MainDevice == null)
            {
                GotDevice = 1;
            }
            else
            {
                GotDevice = 2;
              

            }
        }

        public void getdevice(ref GameTime time, PlayerIndex curindex)
        {
            if (GetDeviceRequest == false)
            {
                GetDeviceRequest = true;
                MainDevice = null;
                GotDevice = 0;
                firsttry = false;
                
            }
        }


        public void Draw(ref SpriteBatch sb)
        {
            if (GotDevice == 1)
            {
                sb.Draw(DeviceFlag, Vector2.Zero, Color.White);
            }
        }
    }
}
