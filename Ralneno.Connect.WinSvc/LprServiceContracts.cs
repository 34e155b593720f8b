/*
 * Defines the WCF contract between the service and its clients: ILprService holds the operations
 * clients call, and ILprServiceCallback holds the operations the service calls back on a client
 * over the same channel. The data-contract enums carry the plugin, barrier, presence, trigger,
 * logical-state, direction and lane values across the wire. Because ILprService names a callback
 * contract, its endpoint needs a binding that supports duplex communication for callbacks to reach
 * clients. SessionMode.Allowed lets that endpoint run with or without a session.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Collections.Generic;

// Schnittstellendefinition des Service-Kanals zum Client
namespace Ralneno.Connect
{
    #region class share

    /// <summary>
    /// Each member has EnumMember without an explicit Value, so it is serialized by its name, and
    /// renaming a member changes the wire format for existing clients. NONE is -1 and PD is 0, so
    /// FF and VEGA take the implicit values 1 and 2.
    /// </summary>
    [DataContract]
    public enum enARHplugin
    {
        [EnumMember]
        NONE = -1,
        [EnumMember]
        PD = 0,
        [EnumMember]
        FF,
        [EnumMember]
        VEGA
    };

    /// <summary>
    /// Undefined is -1 rather than 0, so an unset field of this type defaults to Closed, not
    /// Undefined. enPresenceState works the same way, and its default is Inactive.
    /// </summary>
    [DataContract]
    public enum enBarrierState
    {
        [EnumMember] Undefined = -1,
        [EnumMember] Closed = 0,
        [EnumMember] Open = 1
    };

    [DataContract]
    public enum enPresenceState
    {
        [EnumMember] Undefined = -1,
        [EnumMember] Inactive = 0,
        [EnumMember] Active = 1
    };

    [DataContract]
    public enum enTriggerType
    {
        [EnumMember] Bewegungssensor = 0,
        [EnumMember] KommandoExtern = 1,
        [EnumMember] TriggerSchleife = 2
    };

    [DataContract]
    public enum enLogicalState
    {
        [EnumMember] IDLE = 0,
        [EnumMember] BUSY = 1
    };

    [DataContract]
    public enum enDirection
    {
        [EnumMember] still = 0,
        [EnumMember] forward = 1,
        [EnumMember] backwards = 2
    };

    [DataContract]
    public enum enLaneType
    {
        [EnumMember] Ausfahrt = 0,
        [EnumMember] Einfahrt = 1
    };

    #endregion class share

    /// <summary>
    /// These operations are request-reply, so each call blocks the caller until the service answers
    /// or the call times out. Callbacks can only reach clients whose channel is still open.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed, CallbackContract = typeof(ILprServiceCallback))]
    public interface ILprService
    {
        [OperationContract] void Trigger(object Kamera, string TransactionID);

        [OperationContract] string GetLp(object Kamera);

        [OperationContract] void OpenBarrier(object Kamera, string TransactionID);

        [OperationContract] string GetStatus(object Kamera);

        [OperationContract] enBarrierState GetBarrierState(object Kamera);

        [OperationContract] enPresenceState GetPresence(object Kamera);

        [OperationContract] void Cancel(string KameraName, string TransactionID);

        [OperationContract] void ConfirmLp(string NameCamera, string Lp, string TransactionID, bool Cancel);

        [OperationContract] void GetCamState(string NameCamera);

        [OperationContract] void IoStateChanged(string NameCamera, enBarrierState barrier, enPresenceState presence);

        [OperationContract] void Start(string ipGateway);

        [OperationContract] void Stop();

        [OperationContract] void SetTestMode(bool bSet);

        [OperationContract] bool Ping(string id);

        [OperationContract] void Register(string id);

        [OperationContract] void UnRegister(string id);

        [OperationContract] List<string> GetCameraNames();
        [OperationContract] List<CamState> GetCameraStates();

        [OperationContract] List<CamState> GetCameraStatesAll();
        [OperationContract] void SetCameraState(CamState cs);

        /// <summary>
        /// Image data moves as byte arrays inside these messages, so large pictures must fit the
        /// binding's configured message size limits or the call fails.
        /// </summary>
        [OperationContract] void SaveImages(_PC_Images pci);
        [OperationContract] List<string> Img_GetVrnList(DateTime dtStart, DateTime dtEnd);
        [OperationContract] List<_PC_Images> Img_GetMovesForVrn(string vrn);
        [OperationContract] byte[] Img_GetImage(string path);

        [OperationContract] List<_PC_Images> Img_GetMoves(DateTime dtStart, DateTime dtEnd);
        [OperationContract] List<string> Img_FindVrn(string pattern);

        [OperationContract] void SendCorrectedVrn(string KameraName, string Kennzeichen);

        /// <summary>
        /// The Boolean? parameter lets a caller send true, false or no value at all.
        /// </summary>
        [OperationContract] bool ModeUncontrolled(string NameCamera, Boolean? mode);


        #region class Extension-Functions
        [OperationContract] enARHplugin GetAnprType();
        #endregion

        #region class für Kontrolleurs-App-Anforderung


        [OperationContract] string CtrlCommand(string KameraName, string cmd);
        [OperationContract] string HwCommand(string KameraName, string cmd);
        #endregion

        #region class für CleanUp - Tasks 
        [OperationContract] void Cleanup(DateTime DateLimit);
        #endregion
    }

    //-------------------------------------------------------------------------------------------------------------------------------------------------

    public interface ILprServiceCallback
    {
        /// <summary>
        /// Every callback is one-way. The service does not wait for the client to handle it, no
        /// fault comes back from the client, and none of these methods can return a value.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnClientChanged(List<string> clients);

        [OperationContract(IsOneWay = true)]
        void OnCarPassed(string NameCamera, string LicensePlate, DateTime dt, string TransactionID);

        [OperationContract(IsOneWay = true)]
        void OnLp(string NameCamera, string LicensePlate, int IdPicture, string TransactionID);

        /// <summary>
        /// Unlike OnLp, which passes an integer picture id, this callback sends the picture bytes
        /// inline, so the same message size limits apply as for Img_GetImage.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnLpWithPic(string NameCamera, string LicensePlate, byte[] Picture, string TransactionID);

        [OperationContract(IsOneWay = true)]
        void OnBarrierState(string NameCamera, enBarrierState enState);

        [OperationContract(IsOneWay = true)]
        void OnPresence(string NameCamera, enPresenceState enState);

        [OperationContract(IsOneWay = true)]
        void OnStatus(string NameCamera, string msg);

        [OperationContract(IsOneWay = true)]
        void OnLpConfirmed(string NameCamera, string LicencePlate, string TransactionID, bool Cancel);

        [OperationContract(IsOneWay = true)]
        void OnCancel(string NameCamera, string TransactionID);

        /// <summary>
        /// CamState travels as a serialized data contract, so the client and the service must agree
        /// on its members for this callback to deserialize.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnCamStateChanged(CamState cs);

        [OperationContract(IsOneWay = true)]
        void OnCamStateMDChanged(CamStateMD md);

        [OperationContract(IsOneWay = true)]
        void OnCleanupProgress(int steps);
        [OperationContract(IsOneWay = true)]
        void OnOpenBarrier(string NameCamera);
    }
}
