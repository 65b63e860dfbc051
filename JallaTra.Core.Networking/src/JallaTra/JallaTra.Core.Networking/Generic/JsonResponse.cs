/*
 * Parses the JSON body as soon as the response text is set, using one set of serializer settings
 * per body type. The settings register value converters, interface-to-model converters and a
 * snake-case contract resolver, and the same body is also exposed under several alias properties.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using JallaTra.Core.Converters;
using JallaTra.Core.Models;

namespace JallaTra.Core.Networking.Generic
{
    public class JsonResponse<TResponseBody> : HttpResponse<TResponseBody> where TResponseBody : class
    {
        /// <summary>
        /// Because the field is static, there is one list per closed generic type, shared by every
        /// response of that TResponseBody. Within this class, messages are only ever added to it.
        /// </summary>
        private static List<string> errors = new List<string>();
        private static JsonSerializerSettings JsonSerializerSettings;
        private static void HandleDeserializationError(object sender, Newtonsoft.Json.Serialization.ErrorEventArgs errorArgs)
        {
            var currentError = errorArgs.ErrorContext.Error.Message;
            errorArgs.ErrorContext.Handled = true;
        }

        public override string ResponseString
        {
            get
            {
                return base.ResponseString;
            }
            set
            {
                // Assigning the same text again skips parsing, so an already set ResponseBody is
                // kept. For example, setting "{}" twice parses it only once.
                if (base.ResponseString != value)
                {
                    base.ResponseString = value;
                    // Member errors are absorbed by the Error callback. If DeserializeObject still
                    // throws, the catch leaves ResponseBody at its earlier value, which is null on
                    // a new instance.
                    try
                    { 
                        ResponseBody = JsonConvert.DeserializeObject<TResponseBody>(value, JsonResponse<TResponseBody>.JsonSerializerSettings);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // the body under the names other versions of the DataManager read it by
        public TResponseBody Data => ResponseBody;
        public TResponseBody ResponseObject => ResponseBody;
        /// <summary>
        /// Unlike the other aliases, this returns the response object itself rather than its body.
        /// </summary>
        public JsonResponse<TResponseBody> Response => this;
        public TResponseBody Content => ResponseBody;

        /// <summary>
        /// A static constructor runs once for each closed generic type, so JsonResponse&lt;User&gt;
        /// and JsonResponse&lt;Slate&gt; each build their own settings before their first use.
        /// </summary>
        static JsonResponse()
        {
            JsonResponse<TResponseBody>.JsonSerializerSettings = new JsonSerializerSettings
            {
                Error = (sender, args) =>
                {
                    // Marking the error as handled lets Newtonsoft skip the failing member and
                    // continue parsing. The message is added to the list shared by this body type.
                    JsonResponse<TResponseBody>.errors.Add(args.ErrorContext.Error.Message);
                    args.ErrorContext.Handled = true;
                },
                Converters = new List<JsonConverter>
                {
                    new BoolConverter(),
                    new IntegerConverter(),
                    new LongConverter(),
                    new FloatConverter(),
                    new DoubleConverter(),
                    new ConcreteInterfaceConverter<IGame, Game>(),
                    new ConcreteInterfaceConverter<IProjection, Projection>(),
                    new ConcreteInterfaceConverter<IProjectionSchedule, ProjectionSchedule>(),
                    new ConcreteInterfaceConverter<IProjectionPlayer, ProjectionPlayer>(),
                    new ConcreteInterfaceConverter<IProjectionTeam, ProjectionTeam>(),
                    new ConcreteInterfaceConverter<IProjectionSalary, ProjectionSalary>(),
                    new ConcreteInterfaceConverter<IProjectionStats, ProjectionStats>(),
                    new ConcreteInterfaceConverter<ISite, Site>(),
                    new ConcreteInterfaceConverter<IUser, User>(),
                    new ConcreteInterfaceConverter<ILBResult, LBResult>(),
                    new ConcreteInterfaceConverter<ILBLineups, LBLineups>(),
                    new ConcreteInterfaceConverter<ILBPositions, LBPositions>(),
                    new ConcreteInterfaceConverter<IProjectionOppPitcher, ProjectionOppPitcher>(),
                    new ConcreteInterfaceConverter<IProjectionBattingOrder, ProjectionBattingOrder>(),
                    new ConcreteInterfaceConverter<ICVRItems, CVRItems>(),
                    new ConcreteInterfaceConverter<IGameVegas, GameVegas>(),
                    new ConcreteInterfaceConverter<ISlateData, SlateData>(),
                    new ConcreteInterfaceConverter<ISlateType, SlateType>(),
                    new ConcreteInterfaceConverter<ISlate, Slate>()
                },
                ContractResolver = new SnakeCasePropertyNamesContractResolver()
            };
        }
    }
}
