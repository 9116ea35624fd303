/*
 * Picks and fills an error dialog for a failed Request from ErrorDialogConfig.
 * FindErrorDialogConfig walks the configured request entries in order. Within an entry, every
 * filter whose context, transport error, HTTP status, server error and request type all match
 * overwrites the result, so the last matching filter decides Include or Exclude. The first Include
 * entry whose dialog has a button with an action in validActions is chosen. ExpandDialogConfig
 * then builds a new Dialog with text expanded from the request variables and only the valid
 * buttons. Null is returned when nothing qualifies.
 */
using System.Collections.Generic;
using System;

public static class ErrorDialogLogic {
	
	public static ErrorDialogConfig.Dialog GetErrorDialogConfig(Request request, string context, List<ErrorDialogAction> validActions) {
        ErrorDialogConfig.Dialog configLoopValue = FindErrorDialogConfig(request, context, validActions);
        
		if (configLoopValue != null) {
			// The dialog found is the unexpanded config object; expansion builds a separate
			// Dialog, so the shared config is never modified.
			return ExpandDialogConfig(configLoopValue, GetRequestVariables(request), validActions);
		}
        
		return null;
	}
	
	public static ErrorDialogConfig.Dialog ExpandDialogConfig(ErrorDialogConfig.Dialog config, Dictionary<string, string> variables, List<ErrorDialogAction> validActions) {
        ErrorDialogConfig.Dialog messageBuiltSoFar = new ErrorDialogConfig.Dialog();
		messageBuiltSoFar.mainText = StringTable.Expand(config.mainText, variables);
		messageBuiltSoFar.subText = StringTable.Expand(config.subText, variables);
        List<ErrorDialogConfig.Button> matchingButtonConfigs = new List<ErrorDialogConfig.Button>();
        
		foreach(ErrorDialogConfig.Button buttonType in config.buttons) {
			// Buttons whose action is not in validActions are dropped, keeping the config's order
			// for the rest.
			if (validActions.Contains(buttonType.action)) {
				matchingButtonConfigs.Add(new ErrorDialogConfig.Button(buttonType.action, StringTable.Expand(buttonType.label, variables)));
			}
		}
        
		messageBuiltSoFar.buttons = matchingButtonConfigs.ToArray();
        ErrorDialogConfig.Dialog expandedConfig = messageBuiltSoFar;

        return expandedConfig;
	}
	
	private static ErrorDialogConfig.Dialog FindErrorDialogConfig(Request request, string context, List<ErrorDialogAction> validActions) {
        List<string> types = GetRequestTypes(request);
		string transportError = request.transportError.ToString();
        // A missing HTTP status is matched here as "0", while the template variables use an empty
        // string instead. serverError stays null when the request carries no error body.
        string httpStatus = ((int?)request.httpStatus).GetValueOrDefault().ToString();
		string serverError = (request.error != null) ? request.error.code.ToString() : null;
		
		foreach(ErrorDialogConfig.Request requestType in ErrorDialogConfig.Instance.requests) {
			
			ErrorDialogLogic.FilterResult compareCheck = ErrorDialogLogic.FilterResult.None;
			
			foreach(ErrorDialogConfig.Filter filter in requestType.filters) {
                // We found a positive match so update our result.
				if (filter.context.IsMatch(context) && filter.transportError.IsMatch(transportError) && filter.httpStatus.IsMatch(httpStatus) && filter.serverError.IsMatch(serverError)) {
					// The type matcher is tested against the request's class name and every base
					// class name up to Request.
					if (MatchesAny(filter.type, types)) { 
						if (filter.mode == ErrorDialogConfig.FilterMode.Include) {
							compareCheck = ErrorDialogLogic.FilterResult.Include;
						}
						else {
							compareCheck = ErrorDialogLogic.FilterResult.Exclude;
						}
					}
				}
			}
			
            // We found a match so let's check our buttons to see if we support it.
			if (compareCheck == ErrorDialogLogic.FilterResult.Include) {
				// The entry qualifies as soon as one of its buttons has an allowed action. Each
				// button checked is logged.
				foreach(ErrorDialogConfig.Button buttonType in requestType.dialog.buttons) {
					UnityEngine.Debug.LogWarning(requestType.dialog.mainText + " + " + requestType.dialog.subText + " + " + buttonType.action);
					
					if (validActions.Contains(buttonType.action)) {
						return requestType.dialog;
					}
				}
			}
		}

        return null;
	}
	
	private static bool MatchesAny(ErrorDialogConfig.Matcher matcher, List<string> values) {
		foreach(string value in values) {
			if (matcher.IsMatch(value)) {
				return true;
			}
		}
		
		return false;
	}
	
	private static List<string> GetRequestTypes(Request request) {
        List<string> requestTypes = new List<string>();
		// Collects the runtime class name first, then each base class name, always ending with
		// "Request". Because the parameter is typed Request, the walk always reaches that type and
		// stops.
		Type inheritanceCheck = request.GetType();
		while (true) {
			requestTypes.Add(inheritanceCheck.Name);
			if (inheritanceCheck == typeof(Request)) {
				break;
			}
            
			inheritanceCheck = inheritanceCheck.BaseType;
		}
        
		return requestTypes;
	}
	
	private static Dictionary<string, string> GetRequestVariables(Request request) {
        Dictionary<string, string> variables = new Dictionary<string, string>();

		variables.Add("request.transportError", request.transportError.ToString());
		// An empty string stands for a missing status here.
		variables.Add("request.httpStatus", ((int?)request.httpStatus).HasValue ? ((int?)request.httpStatus).Value.ToString() : string.Empty);
		variables.Add("request.errorMessage", GetRequestErrorMessage(request));
		
		// The error keys exist only when the request has an error body.
		if (request.error != null) {
			variables.Add("request.error.code", request.error.code.ToString());
			variables.Add("request.error.message", request.error.message);
			variables.Add("request.error.type", request.error.type);
		}
        
		return variables;
	}
	
	private static string GetRequestErrorMessage(Request request) {
		// Precedence: the server error message comes first, then the transport error (a
		// RemoteError adds the status, for example "RemoteError (503)"), and otherwise the name of
		// the request's state.
		if (request.error != null) {
			return request.error.message;
		}
		else if (request.transportError != Request.TransportError.None) {
			if (request.transportError == Request.TransportError.RemoteError) {
				return string.Format("{0} ({1})", request.transportError.ToString(), request.httpStatus.ToString());
			}
			else {
				return request.transportError.ToString();
			}
		}
		else {
			return request.state.ToString();
		}
	}
    
	/// <summary>
	/// None means no filter in the entry matched, and such an entry is skipped just like Exclude.
	/// </summary>
	private enum FilterResult {
        None,
        Include,
        Exclude
	}
}
