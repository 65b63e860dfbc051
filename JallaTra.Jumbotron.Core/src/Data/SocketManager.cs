/*
 * Opens a WebSocket to the base URL plus the given path, using the "json" subprotocol, inside the
 * constructor. newSocketOpening starts true and is cleared only when OnOpen fires. If Connect
 * throws, construction still completes and the flag stays true.
 */
using System;
using WebSocketSharp;

namespace JallaTra.Core.Data
{
    public class SocketManager
    {
        public bool newSocketOpening;
        public WebSocket ws;

        private string baseURL = "wss://echo.sportsfeed.example/";

        public SocketManager(string path)
        {
            newSocketOpening = true;
            ws = new WebSocket(baseURL + path,"json");


       
            // Handlers are attached before Connect so that the open event is not missed.
            ws.OnOpen += (sender, e) =>
            {
                newSocketOpening = false;
            };

            ws.OnError += (sender, e) =>
            {

            };

            ws.OnClose += (sender, e) =>
            {

            };

            try
            {
                ws.Connect();
            }
            catch(Exception)
            {
            }

        }
    }
}
