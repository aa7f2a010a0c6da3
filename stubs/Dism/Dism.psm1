# Stand-in for Windows' Dism module: the installed capabilities' names, one a line, in $env:DISM_STUB_STATE.
$file = if ($env:DISM_STUB_STATE) { $env:DISM_STUB_STATE } else { Join-Path ([IO.Path]::GetTempPath()) 'dism-stub-state' }

function Get-Installed { if (Test-Path $file) { @(Get-Content $file) } else { @() } }

function Get-WindowsCapability([switch]$Online, [string]$Name) {
    [pscustomobject]@{ Name = $Name; State = $(if ((Get-Installed) -contains $Name) { 'Installed' } else { 'NotPresent' }) }
}

function Add-WindowsCapability([switch]$Online, [string]$Name) {
    [IO.File]::WriteAllLines($file, [string[]](@(Get-Installed | Where-Object { $_ -ne $Name }) + $Name))
}

function Remove-WindowsCapability([switch]$Online, [string]$Name) {
    [IO.File]::WriteAllLines($file, [string[]]@(Get-Installed | Where-Object { $_ -ne $Name }))
}

Export-ModuleMember -Function *-WindowsCapability
