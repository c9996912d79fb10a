// Counters of the traffic reports (traff.aspx, atraf_time.aspx, atraf_speed.aspx): moves items
// between the lists of clients, groups and counters and the list of the report's counters, and
// keeps the four lists in the hidden field hfLsts, which the page reads back on each post-back
// (TrafParamUI.FillListBoxes): <lbs><lb selected="i"><li text="" value="" TypeList=""/>...</lb>...</lbs>

function TrafEl(tag, name) {
    var list = document.getElementsByTagName(tag);
    for (var i = 0; i < list.length; i++) {
        var id = list[i].id || "";
        if (id == name || id.substr(id.length - name.length - 1) == "_" + name)
            return list[i];
    }
    return null;
}

function TrafXml(s) {
    return String(s).replace(/&/g, "&amp;").replace(/</g, "&lt;").replace(/>/g, "&gt;").replace(/"/g, "&quot;");
}

// The list an item of the report's counters comes from, by its TypeList
function TrafHome(typeList) {
    if ("034".indexOf(typeList) >= 0) return TrafEl("select", "lbExistClients");
    if ("156".indexOf(typeList) >= 0) return TrafEl("select", "lbExistGroups");
    return TrafEl("select", "lbExistCounters");
}

function SetLsts() {
    var names = ["lbSelectedCounters", "lbExistClients", "lbExistGroups", "lbExistCounters"];
    var hf = TrafEl("input", "hfLsts");
    if (hf == null) return;
    var xml = "<lbs>";
    for (var i = 0; i < names.length; i++) {
        var lb = TrafEl("select", names[i]);
        var sel = lb == null ? -1 : lb.selectedIndex;
        xml += "<lb selected=\"" + sel + "\">";
        if (lb != null) {
            for (var j = 0; j < lb.options.length; j++) {
                var o = lb.options[j];
                xml += "<li text=\"" + TrafXml(o.text) + "\" value=\"" + TrafXml(o.value) +
                    "\" TypeList=\"" + TrafXml(o.getAttribute("TypeList") || "") + "\"/>";
            }
        }
        xml += "</lb>";
    }
    hf.value = xml + "</lbs>";
}

function TrafMove(from, to, all) {
    if (from == null || to == null) return false;
    for (var i = 0; i < from.options.length; ) {
        var o = from.options[i];
        if (all || o.selected) {
            from.remove(i);
            o.selected = false;
            to.appendChild(o);
        }
        else
            i++;
    }
    if (from.options.length > 0 && from.selectedIndex < 0) from.selectedIndex = 0;
    SetLsts();
    return false;
}

// Adds the chosen (or all) items of a list to the report
function TrafAdd(name, all) {
    return TrafMove(TrafEl("select", name), TrafEl("select", "lbSelectedCounters"), all);
}

// Returns the chosen (or all) items of the report to the lists they came from
function TrafRemove(all) {
    var sel = TrafEl("select", "lbSelectedCounters");
    if (sel == null) return false;
    for (var i = 0; i < sel.options.length; ) {
        var o = sel.options[i];
        if (all || o.selected) {
            sel.remove(i);
            o.selected = false;
            var home = TrafHome(o.getAttribute("TypeList") || "");
            if (home != null) home.appendChild(o);
        }
        else
            i++;
    }
    SetLsts();
    return false;
}

// Returns all the items of the report that came from a list to it
function TrafReturn(name) {
    var sel = TrafEl("select", "lbSelectedCounters");
    var home = TrafEl("select", name);
    if (sel == null || home == null) return false;
    for (var i = 0; i < sel.options.length; ) {
        var o = sel.options[i];
        if (TrafHome(o.getAttribute("TypeList") || "") == home) {
            sel.remove(i);
            o.selected = false;
            home.appendChild(o);
        }
        else
            i++;
    }
    SetLsts();
    return false;
}

// Moves the chosen item of the report one place up (-1) or down (1)
function TrafShift(step) {
    var sel = TrafEl("select", "lbSelectedCounters");
    if (sel == null) return false;
    var i = sel.selectedIndex, k = i + step;
    if (i >= 0 && k >= 0 && k < sel.options.length) {
        var o = sel.options[i];
        sel.remove(i);
        sel.add(o, k < sel.options.length ? sel.options[k] : null);
        sel.selectedIndex = k;
    }
    SetLsts();
    return false;
}

window.addEventListener("load", SetLsts);
