<%@ Page Language="C#" CodeFile="ESPWebService/Upload.aspx.cs" Inherits="UploadFiles" %>
