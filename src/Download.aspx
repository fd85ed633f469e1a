<%@ Page Language="C#" Src="Download.aspx.cs" Inherits="Download" %>
