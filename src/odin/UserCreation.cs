namespace reports.odin {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="odin.UserCreation")]
    public interface UserCreation {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/Login", ReplyAction="http://tempuri.org/UserCreation/LoginResponse")]
        string Login(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/Login", ReplyAction="http://tempuri.org/UserCreation/LoginResponse")]
        System.Threading.Tasks.Task<string> LoginAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/LogOff", ReplyAction="http://tempuri.org/UserCreation/LogOffResponse")]
        string LogOff(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/LogOff", ReplyAction="http://tempuri.org/UserCreation/LogOffResponse")]
        System.Threading.Tasks.Task<string> LogOffAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/CreateRetailUser", ReplyAction="http://tempuri.org/UserCreation/CreateRetailUserResponse")]
        string CreateRetailUser(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/CreateRetailUser", ReplyAction="http://tempuri.org/UserCreation/CreateRetailUserResponse")]
        System.Threading.Tasks.Task<string> CreateRetailUserAsync(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdatePGLimits", ReplyAction="http://tempuri.org/UserCreation/UpdatePGLimitsResponse")]
        string UpdatePGLimits(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdatePGLimits", ReplyAction="http://tempuri.org/UserCreation/UpdatePGLimitsResponse")]
        System.Threading.Tasks.Task<string> UpdatePGLimitsAsync(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateUserTemplate", ReplyAction="http://tempuri.org/UserCreation/UpdateUserTemplateResponse")]
        string UpdateUserTemplate(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateUserTemplate", ReplyAction="http://tempuri.org/UserCreation/UpdateUserTemplateResponse")]
        System.Threading.Tasks.Task<string> UpdateUserTemplateAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateQVLTemplate", ReplyAction="http://tempuri.org/UserCreation/UpdateQVLTemplateResponse")]
        string UpdateQVLTemplate(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateQVLTemplate", ReplyAction="http://tempuri.org/UserCreation/UpdateQVLTemplateResponse")]
        System.Threading.Tasks.Task<string> UpdateQVLTemplateAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/DealerToClientMapping", ReplyAction="http://tempuri.org/UserCreation/DealerToClientMappingResponse")]
        string DealerToClientMapping(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/DealerToClientMapping", ReplyAction="http://tempuri.org/UserCreation/DealerToClientMappingResponse")]
        System.Threading.Tasks.Task<string> DealerToClientMappingAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/FundsViewSummary", ReplyAction="http://tempuri.org/UserCreation/FundsViewSummaryResponse")]
        string FundsViewSummary(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/FundsViewSummary", ReplyAction="http://tempuri.org/UserCreation/FundsViewSummaryResponse")]
        System.Threading.Tasks.Task<string> FundsViewSummaryAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/DetailedFundsView", ReplyAction="http://tempuri.org/UserCreation/DetailedFundsViewResponse")]
        string DetailedFundsView(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/DetailedFundsView", ReplyAction="http://tempuri.org/UserCreation/DetailedFundsViewResponse")]
        System.Threading.Tasks.Task<string> DetailedFundsViewAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/GetPeriodicityList", ReplyAction="http://tempuri.org/UserCreation/GetPeriodicityListResponse")]
        string GetPeriodicityList(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/GetPeriodicityList", ReplyAction="http://tempuri.org/UserCreation/GetPeriodicityListResponse")]
        System.Threading.Tasks.Task<string> GetPeriodicityListAsync(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateRetailUser", ReplyAction="http://tempuri.org/UserCreation/UpdateRetailUserResponse")]
        string UpdateRetailUser(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateRetailUser", ReplyAction="http://tempuri.org/UserCreation/UpdateRetailUserResponse")]
        System.Threading.Tasks.Task<string> UpdateRetailUserAsync(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateSIMCTTemplate", ReplyAction="http://tempuri.org/UserCreation/UpdateSIMCTTemplateResponse")]
        string UpdateSIMCTTemplate(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/UpdateSIMCTTemplate", ReplyAction="http://tempuri.org/UserCreation/UpdateSIMCTTemplateResponse")]
        System.Threading.Tasks.Task<string> UpdateSIMCTTemplateAsync(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/AutoSquareOffSettings", ReplyAction="http://tempuri.org/UserCreation/AutoSquareOffSettingsResponse")]
        string AutoSquareOffSettings(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/AutoSquareOffSettings", ReplyAction="http://tempuri.org/UserCreation/AutoSquareOffSettingsResponse")]
        System.Threading.Tasks.Task<string> AutoSquareOffSettingsAsync(string strRequestUserData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/GetStockView", ReplyAction="http://tempuri.org/UserCreation/GetStockViewResponse")]
        string GetStockView(string strRequestData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/UserCreation/GetStockView", ReplyAction="http://tempuri.org/UserCreation/GetStockViewResponse")]
        System.Threading.Tasks.Task<string> GetStockViewAsync(string strRequestData);
    }
}
