using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Ralneno.Connect.LprWcfService
{
    /// <summary>
    /// Service contract of the licence plate recognition service
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "LprWcfService.ILprService", CallbackContract = typeof(ILprServiceCallback))]
    public interface ILprService
    {
        [OperationContract(Action = "http://tempuri.org/ILprService/Trigger", ReplyAction = "http://tempuri.org/ILprService/TriggerResponse")]
        [ServiceKnownType(typeof(List<string>))]
        [ServiceKnownType(typeof(enBarrierState))]
        [ServiceKnownType(typeof(enPresenceState))]
        [ServiceKnownType(typeof(List<CamState>))]
        [ServiceKnownType(typeof(CamState))]
        [ServiceKnownType(typeof(enLaneType))]
        [ServiceKnownType(typeof(enTriggerType))]
        [ServiceKnownType(typeof(enDirection))]
        [ServiceKnownType(typeof(_PC_Images))]
        [ServiceKnownType(typeof(List<_PC_Images>))]
        [ServiceKnownType(typeof(enARHplugin))]
        [ServiceKnownType(typeof(CamStateMD))]
        void Trigger(object Kamera, string TransactionID);

        [OperationContract(Action = "http://tempuri.org/ILprService/Trigger", ReplyAction = "http://tempuri.org/ILprService/TriggerResponse")]
        Task TriggerAsync(object Kamera, string TransactionID);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetLp", ReplyAction = "http://tempuri.org/ILprService/GetLpResponse")]
        [ServiceKnownType(typeof(List<string>))]
        [ServiceKnownType(typeof(enBarrierState))]
        [ServiceKnownType(typeof(enPresenceState))]
        [ServiceKnownType(typeof(List<CamState>))]
        [ServiceKnownType(typeof(CamState))]
        [ServiceKnownType(typeof(enLaneType))]
        [ServiceKnownType(typeof(enTriggerType))]
        [ServiceKnownType(typeof(enDirection))]
        [ServiceKnownType(typeof(_PC_Images))]
        [ServiceKnownType(typeof(List<_PC_Images>))]
        [ServiceKnownType(typeof(enARHplugin))]
        [ServiceKnownType(typeof(CamStateMD))]
        string GetLp(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetLp", ReplyAction = "http://tempuri.org/ILprService/GetLpResponse")]
        Task<string> GetLpAsync(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/OpenBarrier", ReplyAction = "http://tempuri.org/ILprService/OpenBarrierResponse")]
        [ServiceKnownType(typeof(List<string>))]
        [ServiceKnownType(typeof(enBarrierState))]
        [ServiceKnownType(typeof(enPresenceState))]
        [ServiceKnownType(typeof(List<CamState>))]
        [ServiceKnownType(typeof(CamState))]
        [ServiceKnownType(typeof(enLaneType))]
        [ServiceKnownType(typeof(enTriggerType))]
        [ServiceKnownType(typeof(enDirection))]
        [ServiceKnownType(typeof(_PC_Images))]
        [ServiceKnownType(typeof(List<_PC_Images>))]
        [ServiceKnownType(typeof(enARHplugin))]
        [ServiceKnownType(typeof(CamStateMD))]
        void OpenBarrier(object Kamera, string TransactionID);

        [OperationContract(Action = "http://tempuri.org/ILprService/OpenBarrier", ReplyAction = "http://tempuri.org/ILprService/OpenBarrierResponse")]
        Task OpenBarrierAsync(object Kamera, string TransactionID);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetStatus", ReplyAction = "http://tempuri.org/ILprService/GetStatusResponse")]
        [ServiceKnownType(typeof(List<string>))]
        [ServiceKnownType(typeof(enBarrierState))]
        [ServiceKnownType(typeof(enPresenceState))]
        [ServiceKnownType(typeof(List<CamState>))]
        [ServiceKnownType(typeof(CamState))]
        [ServiceKnownType(typeof(enLaneType))]
        [ServiceKnownType(typeof(enTriggerType))]
        [ServiceKnownType(typeof(enDirection))]
        [ServiceKnownType(typeof(_PC_Images))]
        [ServiceKnownType(typeof(List<_PC_Images>))]
        [ServiceKnownType(typeof(enARHplugin))]
        [ServiceKnownType(typeof(CamStateMD))]
        string GetStatus(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetStatus", ReplyAction = "http://tempuri.org/ILprService/GetStatusResponse")]
        Task<string> GetStatusAsync(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetBarrierState", ReplyAction = "http://tempuri.org/ILprService/GetBarrierStateResponse")]
        [ServiceKnownType(typeof(List<string>))]
        [ServiceKnownType(typeof(enBarrierState))]
        [ServiceKnownType(typeof(enPresenceState))]
        [ServiceKnownType(typeof(List<CamState>))]
        [ServiceKnownType(typeof(CamState))]
        [ServiceKnownType(typeof(enLaneType))]
        [ServiceKnownType(typeof(enTriggerType))]
        [ServiceKnownType(typeof(enDirection))]
        [ServiceKnownType(typeof(_PC_Images))]
        [ServiceKnownType(typeof(List<_PC_Images>))]
        [ServiceKnownType(typeof(enARHplugin))]
        [ServiceKnownType(typeof(CamStateMD))]
        enBarrierState GetBarrierState(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetBarrierState", ReplyAction = "http://tempuri.org/ILprService/GetBarrierStateResponse")]
        Task<enBarrierState> GetBarrierStateAsync(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetPresence", ReplyAction = "http://tempuri.org/ILprService/GetPresenceResponse")]
        [ServiceKnownType(typeof(List<string>))]
        [ServiceKnownType(typeof(enBarrierState))]
        [ServiceKnownType(typeof(enPresenceState))]
        [ServiceKnownType(typeof(List<CamState>))]
        [ServiceKnownType(typeof(CamState))]
        [ServiceKnownType(typeof(enLaneType))]
        [ServiceKnownType(typeof(enTriggerType))]
        [ServiceKnownType(typeof(enDirection))]
        [ServiceKnownType(typeof(_PC_Images))]
        [ServiceKnownType(typeof(List<_PC_Images>))]
        [ServiceKnownType(typeof(enARHplugin))]
        [ServiceKnownType(typeof(CamStateMD))]
        enPresenceState GetPresence(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetPresence", ReplyAction = "http://tempuri.org/ILprService/GetPresenceResponse")]
        Task<enPresenceState> GetPresenceAsync(object Kamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/Cancel", ReplyAction = "http://tempuri.org/ILprService/CancelResponse")]
        void Cancel(string KameraName, string TransactionID);

        [OperationContract(Action = "http://tempuri.org/ILprService/Cancel", ReplyAction = "http://tempuri.org/ILprService/CancelResponse")]
        Task CancelAsync(string KameraName, string TransactionID);

        [OperationContract(Action = "http://tempuri.org/ILprService/ConfirmLp", ReplyAction = "http://tempuri.org/ILprService/ConfirmLpResponse")]
        void ConfirmLp(string NameCamera, string Lp, string TransactionID, bool Cancel);

        [OperationContract(Action = "http://tempuri.org/ILprService/ConfirmLp", ReplyAction = "http://tempuri.org/ILprService/ConfirmLpResponse")]
        Task ConfirmLpAsync(string NameCamera, string Lp, string TransactionID, bool Cancel);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCamState", ReplyAction = "http://tempuri.org/ILprService/GetCamStateResponse")]
        void GetCamState(string NameCamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCamState", ReplyAction = "http://tempuri.org/ILprService/GetCamStateResponse")]
        Task GetCamStateAsync(string NameCamera);

        [OperationContract(Action = "http://tempuri.org/ILprService/IoStateChanged", ReplyAction = "http://tempuri.org/ILprService/IoStateChangedResponse")]
        void IoStateChanged(string NameCamera, enBarrierState barrier, enPresenceState presence);

        [OperationContract(Action = "http://tempuri.org/ILprService/IoStateChanged", ReplyAction = "http://tempuri.org/ILprService/IoStateChangedResponse")]
        Task IoStateChangedAsync(string NameCamera, enBarrierState barrier, enPresenceState presence);

        [OperationContract(Action = "http://tempuri.org/ILprService/Start", ReplyAction = "http://tempuri.org/ILprService/StartResponse")]
        void Start(string ipGateway);

        [OperationContract(Action = "http://tempuri.org/ILprService/Start", ReplyAction = "http://tempuri.org/ILprService/StartResponse")]
        Task StartAsync(string ipGateway);

        [OperationContract(Action = "http://tempuri.org/ILprService/Stop", ReplyAction = "http://tempuri.org/ILprService/StopResponse")]
        void Stop();

        [OperationContract(Action = "http://tempuri.org/ILprService/Stop", ReplyAction = "http://tempuri.org/ILprService/StopResponse")]
        Task StopAsync();

        [OperationContract(Action = "http://tempuri.org/ILprService/SetTestMode", ReplyAction = "http://tempuri.org/ILprService/SetTestModeResponse")]
        void SetTestMode(bool bSet);

        [OperationContract(Action = "http://tempuri.org/ILprService/SetTestMode", ReplyAction = "http://tempuri.org/ILprService/SetTestModeResponse")]
        Task SetTestModeAsync(bool bSet);

        [OperationContract(Action = "http://tempuri.org/ILprService/Ping", ReplyAction = "http://tempuri.org/ILprService/PingResponse")]
        bool Ping(string id);

        [OperationContract(Action = "http://tempuri.org/ILprService/Ping", ReplyAction = "http://tempuri.org/ILprService/PingResponse")]
        Task<bool> PingAsync(string id);

        [OperationContract(Action = "http://tempuri.org/ILprService/Register", ReplyAction = "http://tempuri.org/ILprService/RegisterResponse")]
        void Register(string id);

        [OperationContract(Action = "http://tempuri.org/ILprService/Register", ReplyAction = "http://tempuri.org/ILprService/RegisterResponse")]
        Task RegisterAsync(string id);

        [OperationContract(Action = "http://tempuri.org/ILprService/UnRegister", ReplyAction = "http://tempuri.org/ILprService/UnRegisterResponse")]
        void UnRegister(string id);

        [OperationContract(Action = "http://tempuri.org/ILprService/UnRegister", ReplyAction = "http://tempuri.org/ILprService/UnRegisterResponse")]
        Task UnRegisterAsync(string id);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCameraNames", ReplyAction = "http://tempuri.org/ILprService/GetCameraNamesResponse")]
        List<string> GetCameraNames();

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCameraNames", ReplyAction = "http://tempuri.org/ILprService/GetCameraNamesResponse")]
        Task<List<string>> GetCameraNamesAsync();

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCameraStates", ReplyAction = "http://tempuri.org/ILprService/GetCameraStatesResponse")]
        List<CamState> GetCameraStates();

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCameraStates", ReplyAction = "http://tempuri.org/ILprService/GetCameraStatesResponse")]
        Task<List<CamState>> GetCameraStatesAsync();

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCameraStatesAll", ReplyAction = "http://tempuri.org/ILprService/GetCameraStatesAllResponse")]
        List<CamState> GetCameraStatesAll();

        [OperationContract(Action = "http://tempuri.org/ILprService/GetCameraStatesAll", ReplyAction = "http://tempuri.org/ILprService/GetCameraStatesAllResponse")]
        Task<List<CamState>> GetCameraStatesAllAsync();

        [OperationContract(Action = "http://tempuri.org/ILprService/SetCameraState", ReplyAction = "http://tempuri.org/ILprService/SetCameraStateResponse")]
        void SetCameraState(CamState cs);

        [OperationContract(Action = "http://tempuri.org/ILprService/SetCameraState", ReplyAction = "http://tempuri.org/ILprService/SetCameraStateResponse")]
        Task SetCameraStateAsync(CamState cs);

        [OperationContract(Action = "http://tempuri.org/ILprService/SaveImages", ReplyAction = "http://tempuri.org/ILprService/SaveImagesResponse")]
        void SaveImages(_PC_Images pci);

        [OperationContract(Action = "http://tempuri.org/ILprService/SaveImages", ReplyAction = "http://tempuri.org/ILprService/SaveImagesResponse")]
        Task SaveImagesAsync(_PC_Images pci);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetVrnList", ReplyAction = "http://tempuri.org/ILprService/Img_GetVrnListResponse")]
        List<string> Img_GetVrnList(DateTime dtStart, DateTime dtEnd);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetVrnList", ReplyAction = "http://tempuri.org/ILprService/Img_GetVrnListResponse")]
        Task<List<string>> Img_GetVrnListAsync(DateTime dtStart, DateTime dtEnd);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetMovesForVrn", ReplyAction = "http://tempuri.org/ILprService/Img_GetMovesForVrnResponse")]
        List<_PC_Images> Img_GetMovesForVrn(string vrn);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetMovesForVrn", ReplyAction = "http://tempuri.org/ILprService/Img_GetMovesForVrnResponse")]
        Task<List<_PC_Images>> Img_GetMovesForVrnAsync(string vrn);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetImage", ReplyAction = "http://tempuri.org/ILprService/Img_GetImageResponse")]
        byte[] Img_GetImage(string path);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetImage", ReplyAction = "http://tempuri.org/ILprService/Img_GetImageResponse")]
        Task<byte[]> Img_GetImageAsync(string path);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetMoves", ReplyAction = "http://tempuri.org/ILprService/Img_GetMovesResponse")]
        List<_PC_Images> Img_GetMoves(DateTime dtStart, DateTime dtEnd);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_GetMoves", ReplyAction = "http://tempuri.org/ILprService/Img_GetMovesResponse")]
        Task<List<_PC_Images>> Img_GetMovesAsync(DateTime dtStart, DateTime dtEnd);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_FindVrn", ReplyAction = "http://tempuri.org/ILprService/Img_FindVrnResponse")]
        List<string> Img_FindVrn(string pattern);

        [OperationContract(Action = "http://tempuri.org/ILprService/Img_FindVrn", ReplyAction = "http://tempuri.org/ILprService/Img_FindVrnResponse")]
        Task<List<string>> Img_FindVrnAsync(string pattern);

        [OperationContract(Action = "http://tempuri.org/ILprService/SendCorrectedVrn", ReplyAction = "http://tempuri.org/ILprService/SendCorrectedVrnResponse")]
        void SendCorrectedVrn(string KameraName, string Kennzeichen);

        [OperationContract(Action = "http://tempuri.org/ILprService/SendCorrectedVrn", ReplyAction = "http://tempuri.org/ILprService/SendCorrectedVrnResponse")]
        Task SendCorrectedVrnAsync(string KameraName, string Kennzeichen);

        [OperationContract(Action = "http://tempuri.org/ILprService/ModeUncontrolled", ReplyAction = "http://tempuri.org/ILprService/ModeUncontrolledResponse")]
        bool ModeUncontrolled(string NameCamera, bool? mode);

        [OperationContract(Action = "http://tempuri.org/ILprService/ModeUncontrolled", ReplyAction = "http://tempuri.org/ILprService/ModeUncontrolledResponse")]
        Task<bool> ModeUncontrolledAsync(string NameCamera, bool? mode);

        [OperationContract(Action = "http://tempuri.org/ILprService/GetAnprType", ReplyAction = "http://tempuri.org/ILprService/GetAnprTypeResponse")]
        enARHplugin GetAnprType();

        [OperationContract(Action = "http://tempuri.org/ILprService/GetAnprType", ReplyAction = "http://tempuri.org/ILprService/GetAnprTypeResponse")]
        Task<enARHplugin> GetAnprTypeAsync();

        [OperationContract(Action = "http://tempuri.org/ILprService/CtrlCommand", ReplyAction = "http://tempuri.org/ILprService/CtrlCommandResponse")]
        string CtrlCommand(string KameraName, string cmd);

        [OperationContract(Action = "http://tempuri.org/ILprService/CtrlCommand", ReplyAction = "http://tempuri.org/ILprService/CtrlCommandResponse")]
        Task<string> CtrlCommandAsync(string KameraName, string cmd);

        [OperationContract(Action = "http://tempuri.org/ILprService/HwCommand", ReplyAction = "http://tempuri.org/ILprService/HwCommandResponse")]
        string HwCommand(string KameraName, string cmd);

        [OperationContract(Action = "http://tempuri.org/ILprService/HwCommand", ReplyAction = "http://tempuri.org/ILprService/HwCommandResponse")]
        Task<string> HwCommandAsync(string KameraName, string cmd);

        [OperationContract(Action = "http://tempuri.org/ILprService/Cleanup", ReplyAction = "http://tempuri.org/ILprService/CleanupResponse")]
        void Cleanup(DateTime DateLimit);

        [OperationContract(Action = "http://tempuri.org/ILprService/Cleanup", ReplyAction = "http://tempuri.org/ILprService/CleanupResponse")]
        Task CleanupAsync(DateTime DateLimit);
    }

    /// <summary>
    /// Callback contract of the licence plate recognition service
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface ILprServiceCallback
    {
        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnClientChanged")]
        void OnClientChanged(List<string> clients);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnCarPassed")]
        void OnCarPassed(string NameCamera, string LicensePlate, DateTime dt, string TransactionID);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnLp")]
        void OnLp(string NameCamera, string LicensePlate, int IdPicture, string TransactionID);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnLpWithPic")]
        void OnLpWithPic(string NameCamera, string LicensePlate, byte[] Picture, string TransactionID);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnBarrierState")]
        void OnBarrierState(string NameCamera, enBarrierState enState);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnPresence")]
        void OnPresence(string NameCamera, enPresenceState enState);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnStatus")]
        void OnStatus(string NameCamera, string msg);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnLpConfirmed")]
        void OnLpConfirmed(string NameCamera, string LicencePlate, string TransactionID, bool Cancel);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnCancel")]
        void OnCancel(string NameCamera, string TransactionID);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnCamStateChanged")]
        void OnCamStateChanged(CamState cs);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnCamStateMDChanged")]
        void OnCamStateMDChanged(CamStateMD md);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnCleanupProgress")]
        void OnCleanupProgress(int steps);

        [OperationContract(IsOneWay = true, Action = "http://tempuri.org/ILprService/OnOpenBarrier")]
        void OnOpenBarrier(string NameCamera);
    }

    /// <summary>
    /// Recognition plugin type
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "enARHplugin", Namespace = "http://schemas.datacontract.org/2004/07/Ralneno.Connect")]
    public enum enARHplugin : int
    {
        [EnumMember]
        NONE = -1,
        [EnumMember]
        PD = 0,
        [EnumMember]
        FF = 1,
        [EnumMember]
        VEGA = 2,
    }

    /// <summary>
    /// Barrier state
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "enBarrierState", Namespace = "http://schemas.datacontract.org/2004/07/Ralneno.Connect")]
    public enum enBarrierState : int
    {
        [EnumMember]
        Undefined = -1,
        [EnumMember]
        Closed = 0,
        [EnumMember]
        Open = 1,
    }

    /// <summary>
    /// Direction of movement
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "enDirection", Namespace = "http://schemas.datacontract.org/2004/07/Ralneno.Connect")]
    public enum enDirection : int
    {
        [EnumMember]
        still = 0,
        [EnumMember]
        forward = 1,
        [EnumMember]
        backwards = 2,
    }

    /// <summary>
    /// Lane type (exit / entry)
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "enLaneType", Namespace = "http://schemas.datacontract.org/2004/07/Ralneno.Connect")]
    public enum enLaneType : int
    {
        [EnumMember]
        Ausfahrt = 0,
        [EnumMember]
        Einfahrt = 1,
    }

    /// <summary>
    /// Presence detector state
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "enPresenceState", Namespace = "http://schemas.datacontract.org/2004/07/Ralneno.Connect")]
    public enum enPresenceState : int
    {
        [EnumMember]
        Undefined = -1,
        [EnumMember]
        Inactive = 0,
        [EnumMember]
        Active = 1,
    }

    /// <summary>
    /// Trigger source (motion sensor, external command, induction loop)
    /// </summary>
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "enTriggerType", Namespace = "http://schemas.datacontract.org/2004/07/Ralneno.Connect")]
    public enum enTriggerType : int
    {
        [EnumMember]
        Bewegungssensor = 0,
        [EnumMember]
        KommandoExtern = 1,
        [EnumMember]
        TriggerSchleife = 2,
    }
}
