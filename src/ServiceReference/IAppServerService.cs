/*
 * Declares the WCF service contract that AppServerClient's channel is built from. Each operation
 * pairs a request and reply action, and many of them declare object[] as a known type so that
 * arrays can travel inside object-typed parameters. The COM-facing client adapts Variant arguments
 * to these typed signatures before each call.
 */
namespace Gateway.Client.ServiceReference {
    

    /// <remarks/>
    /// <summary>
    /// The session is required by the contract, so login state lives on one channel; a new
    /// channel needs a new ProgramLogin.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmRdegvWCF", SessionMode=global::System.ServiceModel.SessionMode.Required)]
    public interface IAppServerService {
        /// <summary>
        /// Action and ReplyAction name the SOAP messages of each operation and must match what the
        /// service expects. ServiceKnownType(object[]) lets object parameters such as Delta and
        /// OwnerData carry arrays through the serializer.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmRdegvWCF/AS_ApplyUpdatesResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        /// <summary>
        /// Params is a ref object[] here, which is why AS_GetRecords wraps single values before
        /// calling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmRdegvWCF/AS_GetRecordsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        /// <summary>
        /// Data is an object[]; the client sends {""} in place of a Null variant.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmRdegvWCF/AS_DataRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmRdegvWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AS_GetParams", ReplyAction="http://kactus/IKNmRdegvWCF/AS_GetParamsResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmRdegvWCF/AS_RowRequestResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        /// <summary>
        /// Params and OwnerData come back by ref, and the client hands them to the COM caller
        /// unchanged.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AS_Execute", ReplyAction="http://kactus/IKNmRdegvWCF/AS_ExecuteResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        /// <summary>
        /// Returns an int status; when the client replays this login after a reconnect, it treats 1
        /// as failure and throws pStError.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/ProgramLogin", ReplyAction="http://kactus/IKNmRdegvWCF/ProgramLoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        /// <summary>
        /// Object arrays go both ways; the client turns a Null variant into {""} before sending.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/Generic", ReplyAction="http://kactus/IKNmRdegvWCF/GenericResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmRdegvWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmRdegvWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmRdegvWCF/BuscarPathProgramaArregloResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/GenerarRMT", ReplyAction="http://kactus/IKNmRdegvWCF/GenerarRMTResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmRdegvWCF/AsignaEmpresaResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        /// <summary>
        /// The status, output array and error text go back to the COM caller as received; after a
        /// lost connection the client sends the same pDataIN again once.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmRdegvWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmRdegvWCF/EjecutarSQLResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
