/*
 * Runs a loopback WebSocket server that turns JSON commands from clients into calls on one shared
 * PickPicture capture and fans each captured frame out to every connected client. An incoming
 * message is parsed as a JObject, its integer "Code" is cast to MsgType, and the matching branch
 * starts, stops or reconfigures capture, or ends the process. A failure is answered to the sending
 * client alone as an OPEN_ERROR message. The connection list is shared by the Fleck callbacks and
 * the frame callback, and capture is stopped when the last connection closes or errors.
 */
using System;
using System.Collections.Generic;
using Fleck;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VisualBackground
{
    public class PictureSend
    {

        /// <summary>
        /// A single instance serves every connection, so one client's CLOSE or OPEN affects all
        /// clients.
        /// </summary>
        public  PickPicture pickPicture = new PickPicture();
        /// <summary>
        /// Touched from socket callbacks and from the frame callback; each add, remove and
        /// broadcast locks on the list itself.
        /// </summary>
        private List<IWebSocketConnection> webSocketConnections = new List<IWebSocketConnection>();
        /// <summary>
        /// Every failure is reported with Code OPEN_ERROR whatever command failed, and Body holds
        /// the full exception text including its stack trace.
        /// </summary>
        private void sendError( IWebSocketConnection webSocket,Exception ex)
        {
            VideoInfoMsg<String> msg = new VideoInfoMsg<string>();
            msg.Code = MsgType.OPEN_ERROR;
            msg.Body = ex.ToString();
            webSocket.Send(JsonConvert.SerializeObject(msg));
        }    
        public void Start(String port)
        {
            // The subscription is made before the server starts, so frames raised after the first
            // OPEN reach Picture_OnDataCome.
            pickPicture.OnDataCome += Picture_OnDataCome;
            var server = new WebSocketServer("ws://127.0.0.1:"+port, true);
            server.Start(socket =>
            { 
                socket.OnOpen = () => { lock (webSocketConnections) webSocketConnections.Add(socket);
                    Console.WriteLine("Open!");
                
                };
                socket.OnClose = () => { 
                    lock (webSocketConnections) webSocketConnections.Remove(socket);
                    // Once no client remains, capture stops; it runs again only after a new OPEN.
                    if(webSocketConnections.Count==0)
                    {
                        pickPicture.stop();
                    }
                    Console.WriteLine("Close!");
                };
                socket.OnError = (ex) =>{
                    lock (webSocketConnections) webSocketConnections.Remove(socket);
                    if (webSocketConnections.Count == 0)
                    {
                        pickPicture.stop();
                    }
                    Console.WriteLine("error "+ex.ToString());
                    
                };
                socket.OnMessage = message =>
                {
                    Console.WriteLine("websocket " + message);
                    MsgType msgType = MsgType.DEFAULT;
                    JObject jo = null;

                    try
                    {
                     // A well-formed message looks like {"Code":1100}; if parsing or reading Code
                     // fails, the error is sent back and the message is dropped.
                     jo= JsonConvert.DeserializeObject<JObject>(message);
                        Console.WriteLine("data DeserializeObject "+message);
                        // The cast does not validate the value, so a Code matching no branch below
                        // is silently ignored.
                        msgType = (MsgType)jo.Value<int>("Code");
                        Console.WriteLine("msgType "+ msgType);
                     
                    }
                    catch(Exception e)
                    {
                        Console.WriteLine("msgType error "+ e.ToString());
                        sendError(socket, e);
                        return;
                    }

                    if(msgType ==MsgType.OPEN)
                    {
                      
                       
                        try {
                            // Body must be a VideoInfo object; a field it omits keeps its
                            // constructor default, e.g. ThreadSize stays 2.
                            pickPicture.start(jo.GetValue("Body").ToObject<VideoInfo>());
                        }
                        catch (Exception e)
                        {
                            sendError(socket,e);
                        }

                    
                    }
                    else if(msgType==MsgType.CLOSE)
                    {
                        try
                        {
                            pickPicture.stop();
                            Console.WriteLine("Stop end");
                        }
                        catch (Exception e)
                        {
                            sendError(socket, e);
                        }
                    }
                    else if (msgType == MsgType.EXIT)
                    {
                        try
                        {
                            Console.WriteLine("Exit in");
                            // Mono may abort at exit while the capture loop still calls into the SDK: stop it first.
                            pickPicture.stop();
                            // Exit ends the whole process, so no reply is sent and every other
                            // client loses its connection.
                            System.Environment.Exit(0);
                        }
                        catch (Exception e)
                        {
                            sendError(socket, e);
                        }
                    }
                    else if( msgType== MsgType.ENABLE_VISUAL)
                    {
                        try
                        {
                            // Body must be a JSON boolean, e.g. {"Code":1001,"Body":true}.
                            pickPicture.setEnableVisual(jo.Value<Boolean>("Body"));
                        }
                        catch(Exception e)
                        {
                            sendError(socket, e);

                        }
                    }else if (msgType== MsgType.SET_BACKGROUND)
                    {
                        try
                        {
                            // Body must be a JSON string holding the background path or URL.
                            pickPicture.setBgUrl(jo.Value<String>("Body"));
                        }catch(Exception e)
                        {
                            sendError(socket, e);

                        }
                    }
                };
            });
        }

        /// <summary>
        /// Each frame produces two sends per client: a text JSON message whose Code names the data
        /// kind (e.g. RGBData) with a null Body, then the raw bytes as a binary message, so clients
        /// must pair them in order.
        /// </summary>
        private void Picture_OnDataCome(PickPicture camera,VideoInfo videoInfo,MsgType msgType, byte[] data)
        {
            // The lock is held for the whole broadcast, so opening or closing connections waits
            // until every client has been sent the frame.
            lock (webSocketConnections) webSocketConnections.ForEach(socket => {
                VideoInfoMsg<Object> msg = new VideoInfoMsg<object>();
                msg.Code = msgType;
                socket.Send(JsonConvert.SerializeObject(msg));
                socket.Send(data);

            });

        }

    }
}
